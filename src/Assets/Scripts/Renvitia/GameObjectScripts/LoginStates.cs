/// <summary>
/// Login screen states: logging in or upgrading an account.
/// </summary>
public enum LoginStates
{
	LoggingIn,
	UpgradingAccount
}
