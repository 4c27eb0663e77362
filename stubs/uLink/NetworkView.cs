// Stand-in for uLink: NetworkView and what its RPCs carry; an RPC goes to uLink.Server.Received.
namespace uLink
{
	public enum RPCMode { Server, Others, All, Owner }

	public struct NetworkViewID
	{
		public int id;
		public NetworkViewID(int id) { this.id = id; }
		public override string ToString() { return "ViewID " + id; }
	}

	public class NetworkMessageInfo
	{
		public double timestamp;
		public NetworkView networkView;
	}

	public class NetworkView : UnityEngine.MonoBehaviour
	{
		public NetworkViewID viewID;

		public void SetManualViewID(int id) { viewID = new NetworkViewID(id); }

		public void RPC(string rpcName, RPCMode mode, params object[] args)
		{
			Server.Received.Add(new Server.Message(viewID.id, rpcName, args ?? new object[0]));
		}
	}
}
