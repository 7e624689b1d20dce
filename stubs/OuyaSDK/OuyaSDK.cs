// Stand-in for the OUYA console SDK: the listener interfaces the game registers, the player ids, and
// the console's side (MenuAppearing, Pause, Resume) that tells every registered listener.
using System.Collections.Generic;

public static class OuyaSDK {
	public interface IMenuAppearingListener { void OuyaMenuAppearing(); }
	public interface IPauseListener { void OuyaOnPause(); }
	public interface IResumeListener { void OuyaOnResume(); }

	public enum OuyaPlayer { none, player1, player2, player3, player4, player5, player6, player7, player8, player9, player10, player11 }

	static List<IMenuAppearingListener> menuAppearingListeners = new List<IMenuAppearingListener>();
	static List<IPauseListener> pauseListeners = new List<IPauseListener>();
	static List<IResumeListener> resumeListeners = new List<IResumeListener>();

	public static void registerMenuAppearingListener(IMenuAppearingListener listener) { menuAppearingListeners.Add(listener); }
	public static void unregisterMenuAppearingListener(IMenuAppearingListener listener) { menuAppearingListeners.Remove(listener); }
	public static void registerPauseListener(IPauseListener listener) { pauseListeners.Add(listener); }
	public static void unregisterPauseListener(IPauseListener listener) { pauseListeners.Remove(listener); }
	public static void registerResumeListener(IResumeListener listener) { resumeListeners.Add(listener); }
	public static void unregisterResumeListener(IResumeListener listener) { resumeListeners.Remove(listener); }

	public static void MenuAppearing() {
		foreach(IMenuAppearingListener listener in menuAppearingListeners.ToArray()) {
			listener.OuyaMenuAppearing();
		}
	}

	public static void Pause() {
		foreach(IPauseListener listener in pauseListeners.ToArray()) {
			listener.OuyaOnPause();
		}
	}

	public static void Resume() {
		foreach(IResumeListener listener in resumeListeners.ToArray()) {
			listener.OuyaOnResume();
		}
	}
}
