namespace uLink { }
