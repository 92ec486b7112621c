// Stand-in for the Photon network SDK. No game server here, so the connection starts
// disconnected; whoever plays the server (a test) sets the state.
public enum PeerState
{
	Disconnected,
	JoinedLobby
}

public static class PhotonNetwork
{
	public static PeerState connectionStateDetailed = PeerState.Disconnected;
}
