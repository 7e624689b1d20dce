/*
 * Drives an in-game options menu. Start loads each toggle and slider from PlayerPrefs, keyed by
 * the option's text. Update redraws every TextMesh, then, once the input cooldown has passed,
 * reads every controller to change the selected value, move the selection, or save and close. The
 * selection is found by matching Option.id to currentOptionId, not by array position. Some option
 * texts trigger side effects on screen resolution, audio volume and camera overscan as soon as
 * they change.
 */
using UnityEngine;

[System.Serializable]
public class Option
{
	public string text;
	/// <summary>
	/// Column width the label is padded to before its value is appended.
	/// </summary>
	public int padding;
	public OptionType type;
	public TextMesh textMesh;
	public bool toggleValue;
	public float sliderValue;
	public float sliderSpeed;
	/// <summary>
	/// Slider range, with x as the minimum and y as the maximum.
	/// </summary>
	public Vector2 sliderMinMax;
	public int id;
}

public class Options : MonoBehaviour
{
	public GameObject rootObj;
	
	public Option[] options;
	
	/// <summary>
	/// Matched against Option.id and clamped to 0 through options.Length - 1, so ids are expected
	/// to run from 0 upward.
	/// </summary>
	int currentOptionId = 0;
	/// <summary>
	/// Time.time before which controller input is ignored; SetNextInputTime moves it forward.
	/// </summary>
	float nextInputTime = 0;
	
	public Color activeColor = Color.yellow;
	public float inputSpeed = 0.25f;
	
	void Start()
	{
		foreach(Option option in options)
		{
			if(option.type == OptionType.toggle)
			{
				option.toggleValue = false;
				// -1 stands for a missing key; any stored value other than 0 turns the toggle on.
				int result = PlayerPrefs.GetInt(option.text, -1);
				if(result != -1 && result != 0)
					option.toggleValue = true;
			}
			else if(option.type == OptionType.slider)
			{
				float result = PlayerPrefs.GetFloat(option.text, -1);
				// -1 means nothing is saved, which keeps the inspector's sliderValue; a stored -1
				// is treated the same as a missing key.
				if(result != -1)
					option.sliderValue = result;
			}
		}
	}
	
	void Update()
	{
		for(int i = 0; i < options.Length; i++)
		{
			Option option = options[i];
			if(option.textMesh == null)
				continue;
			option.textMesh.text = option.text;
			if(option.type == OptionType.toggle)
			{
				// For example, "Sound" with padding 10 becomes "Sound" plus five spaces before ON
				// or OFF, so the values line up in a column.
				option.textMesh.text = option.textMesh.text.PadRight(option.padding);
	
				if(option.toggleValue)
					option.textMesh.text += "ON";
				else
					option.textMesh.text += "OFF";
			}
			else if(option.type == OptionType.slider)
			{
				// Shows the slider value as a whole number with a percent sign, e.g. 75.4 renders
				// as "75%".
				option.textMesh.text = option.textMesh.text.PadRight(option.padding) + option.sliderValue.ToString("f0") + "%";
			}
			
			if(option.id == currentOptionId)
				option.textMesh.text = "<color=" + Helper.RgbToHtml(activeColor) + ">" + option.textMesh.text + "</color>";
		}
		
		if(Time.time > nextInputTime)
		{
			if(Managers.controllerManager != null)
			{
				//handle the current option
				Option curOption = options[0];
				foreach(Option option in options)
				{
					if(option.id == currentOptionId)
					{
						curOption = option;
						break;
					}
				}
				
				foreach(Controller tmpController in Managers.controllerManager.controllers)
				{
					bool needPref = false;
					if(curOption.type == OptionType.toggle)
					{
						// Right on either stick or the d-pad turns the toggle on, and left turns
						// it off; either one starts the input cooldown.
						if(	tmpController.stick1.x > tmpController.stick1DeadZone ||
							tmpController.dpad.x > tmpController.dpadDeadZone ||
							tmpController.stick2.x > tmpController.stick2DeadZone)
						{
							curOption.toggleValue = true;
							SetNextInputTime();
							
							needPref = true;
						}
				
						if(	tmpController.stick1.x < -tmpController.stick1DeadZone ||
							tmpController.dpad.x < -tmpController.dpadDeadZone ||
							tmpController.stick2.x < -tmpController.stick2DeadZone)
						{
							curOption.toggleValue = false;
							SetNextInputTime();
							
							needPref = true;
						}
						
						
						//special case to handle force 720p
						if(needPref && curOption.text == "Force 720p")
						{
							if(curOption.toggleValue)
								Screen.SetResolution(1280, 720, true);
							else
								Screen.SetResolution(1920, 1080, true);
							
							Managers.gameManager.force720p = curOption.toggleValue;
						}
					}
					else if(curOption.type == OptionType.slider)
					{
						if(	tmpController.stick1.x > tmpController.stick1DeadZone ||
							tmpController.dpad.x > tmpController.dpadDeadZone ||
							tmpController.stick2.x > tmpController.stick2DeadZone)
						{
							// Right lowers the slider and left raises it, by sliderSpeed per
							// second. This branch never calls SetNextInputTime, so the value keeps
							// changing every frame while the input is held.
							curOption.sliderValue -= curOption.sliderSpeed * Time.deltaTime;
							needPref = true;
						}
						if(	tmpController.stick1.x < -tmpController.stick1DeadZone ||
							tmpController.dpad.x < -tmpController.dpadDeadZone ||
							tmpController.stick2.x < -tmpController.stick2DeadZone)
						{
							curOption.sliderValue += curOption.sliderSpeed * Time.deltaTime;
							needPref = true;
						}
						curOption.sliderValue = Mathf.Clamp(curOption.sliderValue, curOption.sliderMinMax.x, curOption.sliderMinMax.y);
						
						//special case handler for volume here
						if(needPref && curOption.text == "Sound volume")
						{
							// The slider value is divided by 100 for AudioListener, so 50 gives a
							// volume of 0.5.
							AudioListener.volume = curOption.sliderValue / 100;
						}
						
						if(needPref && curOption.text == "Music volume")
						{
							Managers.gameManager.musicVolume = curOption.sliderValue;
							if(Managers.menuManager.menuBgAudio != null)
								Managers.menuManager.menuBgAudio.volume = curOption.sliderValue / 100;
						}
						
						if(needPref && curOption.text == "Overscan")
						{
							Managers.gameManager.overscan = curOption.sliderValue;
							CameraOverscan[] oss = FindObjectsOfType(typeof(CameraOverscan)) as CameraOverscan[];
							foreach(CameraOverscan os in oss)
							{
								os.DoOverscan();
							}
						}
					}
				}
				
				foreach(Controller tmpController in Managers.controllerManager.controllers)
				{
					if(	tmpController.stick1.y > tmpController.stick1DeadZone ||
						tmpController.dpad.y > tmpController.dpadDeadZone ||
						tmpController.stick2.y > tmpController.stick2DeadZone)
					{
						// Up moves to the next id and down to the previous one; the clamp below
						// keeps the selection in range.
						currentOptionId++;
							
						SetNextInputTime();
					}
					if(	tmpController.stick1.y < -tmpController.stick1DeadZone ||
						tmpController.dpad.y < -tmpController.dpadDeadZone ||
						tmpController.stick2.y < -tmpController.stick2DeadZone)
					{
						currentOptionId--;
						
						SetNextInputTime();
					}
					currentOptionId = Mathf.Clamp(currentOptionId, 0, options.Length - 1);
					
					// The jump button writes every option to PlayerPrefs, applies the AI players
					// setting, destroys the menu root and returns the game to the menu state.
					if(tmpController.jump)
					{
						foreach(Option option in options)
						{
							if(option.type == OptionType.toggle)
							{
								int tmpVal = 0;
								if(option.toggleValue)
									tmpVal = 1;
								
								PlayerPrefs.SetInt(option.text, tmpVal);
							}
							else if(option.type == OptionType.slider)
							{
								PlayerPrefs.SetFloat(option.text, option.sliderValue);
							}
							
							PlayerPrefs.Save();
						}
						
						// Reads back the value just saved; a missing key counts as on.
						if(PlayerPrefs.GetInt("Ai players", 1) == 0 && Managers.gameManager != null)
						{
							Managers.gameManager.aiPlayers = false;
						}
						else
						{
							Managers.gameManager.aiPlayers = true;
						}
						
						Destroy(rootObj);
						Managers.gameManager.state = GameState.menu;
						Managers.menuManager.Hide(true);
						// Returns at once, so no further controllers are handled after the menu is
						// destroyed.
						return;
					}
				}
			}
			else
			{
				Debug.LogWarning("No controllerManager found!");
			}
		}
	}
	
	void SetNextInputTime()
	{
		nextInputTime = Time.time + inputSpeed;
	}
}
