/*
 * Registers this manager for the OUYA SDK's menu, pause and resume callbacks in Awake2 and
 * unregisters it in OnDestroy; both the OUYA menu appearing and the app quitting end level
 * analytics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OUYAManager : Manager, OuyaSDK.IMenuAppearingListener, OuyaSDK.IPauseListener, OuyaSDK.IResumeListener  {
	
	bool quitting = false;
	
	//==============================================================================
	//
	// Methods
	//
	//==============================================================================
	
	public override void Awake2()
	{
		OuyaSDK.registerMenuAppearingListener(this);
		OuyaSDK.registerPauseListener(this);
		OuyaSDK.registerResumeListener(this);
	}
	
	void OnDestroy()
	{
		OuyaSDK.unregisterMenuAppearingListener(this);
		OuyaSDK.unregisterPauseListener(this);
		OuyaSDK.unregisterResumeListener(this);
	}
	
    public void OuyaMenuAppearing()
    {
		Debug.Log("OuyaMenuAppearing");
		
		Managers.analyticsManager.EndLevelAnalytics(false, true, true);
    }
	
	public void OuyaOnPause()
	{
		Debug.Log("OuyaOnPause");
	}
	
	public void OuyaOnResume()
	{
		Debug.Log("OuyaOnResume");
	}
	
	public void OnApplicationQuit()
	{
		// The first quit request is cancelled so analytics can finish, and a coroutine quits two
		// seconds later. The quitting flag makes the second OnApplicationQuit return early, which
		// lets that quit go through.
		if(quitting)
			return;
		quitting = true;
		
		Managers.analyticsManager.EndLevelAnalytics(false, true, true);
	
		Application.CancelQuit();
		
		StartCoroutine(DelayedQuit());
	}
	
	IEnumerator DelayedQuit()
	{
		yield return new WaitForSeconds(2);
		Application.Quit();
	}
}
