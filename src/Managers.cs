/*
 * Keeps one registered Manager per exact runtime type and hands each out through its own typed
 * property, looked up on every read.
 */
using System.Collections.Generic;

/// <summary>
/// Hands out the live manager of each kind; a destroyed one compares equal to null.
/// </summary>
public static class Managers {

	private static Dictionary<System.Type, Manager> managers = new Dictionary<System.Type, Manager>();

	public static void Register(Manager manager) {
		// A later manager of the same type replaces the earlier one, and the key is the runtime
		// type, so a subclass registers under its own type, not Manager's.
		managers[manager.GetType()] = manager;
	}

	private static T Get<T>() where T : Manager {
		Manager manager;
		managers.TryGetValue(typeof(T), out manager);
		// An unregistered type gives null: TryGetValue leaves manager null, and as T passes that
		// on.
		return manager as T;
	}

	public static GameManager gameManager { get { return Get<GameManager>(); } }
	public static AIManager aiManager { get { return Get<AIManager>(); } }
	public static AnalyticsManager analyticsManager { get { return Get<AnalyticsManager>(); } }
	public static MenuManager menuManager { get { return Get<MenuManager>(); } }
	public static GameTypeController gameTypeController { get { return Get<GameTypeController>(); } }
	public static PlayerManager playerManager { get { return Get<PlayerManager>(); } }
	public static ControllerManager controllerManager { get { return Get<ControllerManager>(); } }
	public static WeaponManager weaponManager { get { return Get<WeaponManager>(); } }
}
