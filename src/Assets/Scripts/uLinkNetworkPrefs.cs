/*
 * Sets uLink networking, master-server and log options in a static constructor, which runs once
 * before the class is first used.
 */
using UnityEngine;
public static class uLinkNetworkPrefs
{
	static uLinkNetworkPrefs()
	{
		// Server and peers take the authoritative-server setting, send rate and view-ID limits
		// from the values below.
		uLink.Network.symmetricKeySize = 128;
		uLink.Network.incomingPassword = @"";
		uLink.Network.maxManualViewIDs = 1000;
		// Sends state just under 15 times per second.
		uLink.Network.sendRate = (float)14.999999;
		uLink.Network.trackRate = (float)2;
		uLink.Network.trackMaxDelta = (float)0;
		uLink.Network.isAuthoritativeServer = true;
		uLink.Network.minimumAllocatableViewIDs = 1000;
		uLink.Network.minimumUsedViewIDs = 1;
		uLink.Network.useRedirect = false;
		uLink.Network.redirectIP = @"";
		uLink.Network.redirectPort = 0;
		uLink.Network.useDifferentStateForOwner = false;
		uLink.Network.rpcTypeSafe = default(uLink.RPCTypeSafe);
		uLink.Network.useProxy = false;
		uLink.Network.requireSecurityForConnecting = false;
		// All emulation values are zero: bandwidth limit, loss, duplicates and both latency
		// bounds.
		uLink.Network.emulation.maxBandwidth = (float)0;
		uLink.Network.emulation.chanceOfLoss = (float)0;
		uLink.Network.emulation.chanceOfDuplicates = (float)0;
		uLink.Network.emulation.minLatency = (float)0;
		uLink.Network.emulation.maxLatency = (float)0;
		uLink.MasterServer.comment = @"";
		uLink.MasterServer.dedicatedServer = false;
		uLink.MasterServer.gameLevel = @"";
		uLink.MasterServer.gameMode = @"";
		uLink.MasterServer.gameName = @"";
		uLink.MasterServer.gameType = @"";
		uLink.MasterServer.ipAddress = @"unitypark.dyndns.org";
		uLink.MasterServer.password = @"";
		// Master server connection details; this host refreshes its listing at the updateRate
		// given below.
		uLink.MasterServer.port = 23466;
		uLink.MasterServer.updateRate = (float)0.0125;
		// Logs from Debug level upward, while every category flag below is cleared.
		uLink.NetworkLog.minLevel = uLink.NetworkLogLevel.Debug;
		uLink.NetworkLog.errorFlags = 0;
		uLink.NetworkLog.warningFlags = 0;
		uLink.NetworkLog.infoFlags = 0;
		uLink.NetworkLog.debugFlags = 0;
	}
}
