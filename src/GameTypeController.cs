/// <summary>
/// The match's state and type, and its winner once there is one.
/// </summary>
public class GameTypeController : Manager {

	[System.Serializable]
	public class GameType {
		public string name;
	}

	public GameTypeState state;
	public GameType[] gameTypes;
	public int currentGameTypeId;

	[System.NonSerialized]
	public Player winner;
}
