using UnityEngine;

public class MenuManager : Manager {

	[System.Serializable]
	public class Level {
		public string levelName;
	}

	public Level[] levels;
	public int currentLevelId;

	public GameObject menuObj;
	public AudioSource menuBgAudio;

	/// <summary>
	/// Brings the menu back up, its music at the saved music volume.
	/// </summary>
	public void Init() {
		Hide(true);
		if(menuBgAudio != null) {
			menuBgAudio.volume = Managers.gameManager.musicVolume / 100;
		}
	}

	/// <summary>
	/// Despite the name, true shows the menu and false hides it.
	/// </summary>
	public void Hide(bool show) {
		menuObj.SetActive(show);
	}
}
