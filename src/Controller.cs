/*
 * Holds the input state of one game controller and fills it from a mapping looked up by the
 * controller's name. Init checks name and controllerId, then reads the first exported map for that
 * name. It turns each named button into Unity joystick key codes and "JoyN Axis M" axis names.
 * Update, called each frame, waits out held buttons and sends an unmapped controller to the
 * mapping alert while in the menus. It activates an inactive controller on its first fire press,
 * then refreshes sticks, fire, jump, dpad, menu and the two extra buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// set to serializable so that public fields propagate into the editor
[Serializable]
public class Controller {
    public string name;
    public int controllerId = -1;

    public Vector2 stick1;      // can be a tilt (Wii)
    public Vector2 stick2;

    public bool fire;
    public bool jump;

    public Vector2 dpad;
    public bool menu;

    public float stick1DeadZone = 0.1f;
    public float stick2DeadZone = 0.1f;
    public float dpadDeadZone = 0.1f;

    /// <summary>
    /// Read only through GetKeyDown, so menu is a one-frame press.
    /// </summary>
    private List<KeyCode> menuKeys;

    // == mapping

    private string stick1XStr, stick1YStr;
    private bool invertStick1X, invertStick1Y;
    private string stick2XStr, stick2YStr;
    private bool invertStick2X, invertStick2Y;

    /// <summary>
    /// Any of these key codes, or any trigger axis above 0.5, counts as fire; jump works the same
    /// way with its own lists.
    /// </summary>
    private List<KeyCode> fireKeyCodes;
    private List<KeyCode> jumpKeyCodes;
    private List<string> fireTriggers;       //  axis
    private List<string> jumpTriggers;       //  axis

    private string dpadXStr, dpadYStr;
    private bool invertDpadX, invertDpadY;
    /// <summary>
    /// Zero (KeyCode.None) means unmapped; Update reads the dpad keys only when the up key is set.
    /// </summary>
    private KeyCode dpadUpKeyCode, dpadDownKeyCode, dpadLeftKeyCode, dpadRightKeyCode;

    
    // network

    public bool networked;
    public string uid;                      // packUID from spawnedPlayer character
    public bool mapped;
    public string ip = string.Empty;

    /// <summary>
    /// Init sets this false for local controllers; a first fire press in Update turns it back on
    /// and registers the controller with the manager.
    /// </summary>
    public bool active = true;


    // ouya extra 
    public bool ouya_U, ouya_Y;
    private List<KeyCode> OUYA_U;
    private List<KeyCode> OUYA_Y;

    /// <summary>
    /// Clears fire now and keeps it false until fire has been read as released once, so a press
    /// that already did something does not also fire.
    /// </summary>
    public void WaitForFireOff() {
        waitForFireOff = true;
        fire = false;
    }
    public void WaitForJumpOff() {
        waitForJumpOff = true;
        jump = false;
    }
    /// <summary>
    /// Makes Update skip everything until the controller manager reports no pressed button on this
    /// controller.
    /// </summary>
    public void WaitForAllButtonsOff() {
        waitForAllButtonsOff = true;
    }
    public bool waitForFireOff, waitForJumpOff, waitForAllButtonsOff;

    /// <summary>
    /// Returns false when the name is empty or controllerId is negative, leaving the lists unbuilt;
    /// networked controllers return true at once, also with no lists built.
    /// </summary>
    public bool Init() {

        if (networked) {
            name = "Network controller";
            return true;
        }

        if (name == string.Empty) {
            Debug.Log("No controller name set!");
            return false;
        }
        if (controllerId < 0) {
            Debug.Log("No controllerId set!");
            return false;
        }

        fireKeyCodes = new List<KeyCode>();
        jumpKeyCodes = new List<KeyCode>();
        fireTriggers = new List<string>();
        jumpTriggers = new List<string>();
        // Zero is KeyCode.None, the unmapped marker tested in Update.
        dpadUpKeyCode = dpadDownKeyCode = dpadLeftKeyCode = dpadRightKeyCode = 0;
        menuKeys = new List<KeyCode>();
        OUYA_U = new List<KeyCode>();
        OUYA_Y = new List<KeyCode>();

        active = false;


        // check for a mapping
        List<ControllerMapper.JsonExportMap> exportedMaps = Managers.controllerManager.CheckForControllerMappings(name);
        // Only the first returned map is used; with none, mapped stays false and Update sends
        // button presses to the mapping alert instead of reading input.
        if (exportedMaps.Count > 0) {
            ControllerMapper.JsonExportMap exportedMap = exportedMaps[0];
            foreach (ControllerMapper.JsonExportButton exportedButton in exportedMap.buttons) {
                switch (exportedButton.name) {
                    // O Button and Right Trigger both feed fire, and A Button and Left Trigger
                    // both feed jump; button names not listed here are ignored.
                    case "O Button":
                        AssignButtonsAndAxis(fireKeyCodes, fireTriggers, exportedButton.buttonIds, exportedButton.axisIds);
                        break;
                    case "A Button":
                        AssignButtonsAndAxis(jumpKeyCodes, jumpTriggers, exportedButton.buttonIds, exportedButton.axisIds);
                        break;
                    case "Left Trigger":
                        AssignButtonsAndAxis(jumpKeyCodes, jumpTriggers, exportedButton.buttonIds, exportedButton.axisIds);
                        break;
                    case "Right Trigger":
                        AssignButtonsAndAxis(fireKeyCodes, fireTriggers, exportedButton.buttonIds, exportedButton.axisIds);
                        break;

                    case "U Button":
                        AssignButtonsAndAxis(OUYA_U, null, exportedButton.buttonIds, null);
                        break;
                    case "Y Button":
                        AssignButtonsAndAxis(OUYA_Y, null, exportedButton.buttonIds, null);
                        break;

                    case "Left Stick X":
                        if (exportedButton.axisIds.Count > 0) {
                            // Unity numbers joysticks from 1, so controllerId 0 with axis id 3
                            // gives "Joy1 Axis 3". Input.GetAxis can only read names that exist as
                            // axes in the Input Manager.
                            stick1XStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertStick1X = exportedButton.axisIds[0].inverted;
                        }
                        break;
                    case "Left Stick Y":
                        if (exportedButton.axisIds.Count > 0) {
                            stick1YStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertStick1Y = exportedButton.axisIds[0].inverted;
                        }
                        break;
                    case "Right Stick X":
                        if (exportedButton.axisIds.Count > 0) {
                            stick2XStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertStick2X = exportedButton.axisIds[0].inverted;
                        }
                        break;
                    case "Right Stick Y":
                        if (exportedButton.axisIds.Count > 0) {
                            stick2YStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertStick2Y = exportedButton.axisIds[0].inverted;
                        }
                        break;

                    // Up and down share one Y axis name and left and right share one X axis name,
                    // so whichever of each pair comes later in the map sets it.
                    case "DpadUp Button":
                        if (exportedButton.buttonIds.Count > 0) {
                            dpadUpKeyCode = Helper.GetJoystickKeyCode(controllerId, exportedButton.buttonIds[0]);
                        }
                        if (exportedButton.axisIds.Count > 0) {
                            dpadYStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertDpadY = exportedButton.axisIds[0].inverted;
                        }
                        break;
                    case "DpadDown Button":
                        if (exportedButton.buttonIds.Count > 0) {
                            dpadDownKeyCode = Helper.GetJoystickKeyCode(controllerId, exportedButton.buttonIds[0]);
                        }
                        if (exportedButton.axisIds.Count > 0) {
                            dpadYStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertDpadY = exportedButton.axisIds[0].inverted;
                        }
                        break;
                    case "DpadLeft Button":
                        if (exportedButton.buttonIds.Count > 0) {
                            dpadLeftKeyCode = Helper.GetJoystickKeyCode(controllerId, exportedButton.buttonIds[0]);
                        }
                        if (exportedButton.axisIds.Count > 0) {
                            dpadXStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertDpadX = exportedButton.axisIds[0].inverted;
                        }
                        break;
                    case "DpadRight Button":
                        if (exportedButton.buttonIds.Count > 0) {
                            dpadRightKeyCode = Helper.GetJoystickKeyCode(controllerId, exportedButton.buttonIds[0]);
                        }
                        if (exportedButton.axisIds.Count > 0) {
                            dpadXStr = "Joy" + (controllerId + 1) + " Axis " + exportedButton.axisIds[0].id;
                            invertDpadX = exportedButton.axisIds[0].inverted;
                        }
                        break;
                    case "Menu Button":
                        AssignButtonsAndAxis(menuKeys, null, exportedButton.buttonIds, null);
                        break;
                }
            }
            mapped = true;
        } else {
            active = false;
        }

        // Any controller whose name contains "ouya" in any letter case also opens the menu with
        // KeyCode.Menu.
        if (name.ToLower().Contains("ouya"))
            menuKeys.Add(KeyCode.Menu);

        return true;
    }

    /// <summary>
    /// Appends a key code per button id, skipping ids that map to KeyCode.None, and an axis name
    /// per axis id. A null list skips that half, and its matching id list is then not read.
    /// </summary>
    private void AssignButtonsAndAxis(List<KeyCode> keyCodeList, List<string> axisList, List<int> buttonIds, List<ControllerMapper.JsonExportAxis> axisIds) {

        if (keyCodeList != null) {
            KeyCode kc;
            foreach (int buttonId in buttonIds) {
                kc = Helper.GetJoystickKeyCode(controllerId, buttonId);
                if (kc != 0)
                    keyCodeList.Add(kc);
            }
        }

        if (axisList != null) {
            foreach (ControllerMapper.JsonExportAxis axis in axisIds) {
                axisList.Add("Joy" + (controllerId + 1) + " Axis " + axis.id);
            }
        }
    }

    /// <summary>
    /// Per-frame poll; each early return below leaves the public input fields at their previous
    /// values.
    /// </summary>
    public void Update() {

        if (waitForAllButtonsOff) {
            // Until every button is up, nothing else is read this frame.
            if (Managers.controllerManager.PressedButtonIds(controllerId).Count == 0) {
                waitForAllButtonsOff = false;
            } else {
                return;
            }
        }

        if (!mapped) {
            // An unmapped controller reacts only in the menu or mapper editor. A press names it as
            // the controller to map and stores the current state for ControllerAlert to return to.
            // It then waits for release, so the alert does not take this same press as its own.
            if (Managers.gameManager.state == GameState.menu || Managers.gameManager.state == GameState.controllerMapperEditor) {
                if (Managers.controllerManager.PressedButtonIds(controllerId).Count > 0) {
                    Managers.controllerManager.controllerToMapId = controllerId;
                    Managers.gameManager.controllerAlertObj.GetComponent<ControllerAlert>().lastGameState = Managers.gameManager.state;
                    Managers.gameManager.state = GameState.controllerMappingAlert;
                    WaitForAllButtonsOff();
                }
            }
            return;
        }

        // An inactive controller reads only fire. The first press not being waited out activates
        // it, and WaitForFireOff keeps that press from also firing in game.
        if (!active) {
            fire = false;
            foreach (KeyCode fireKeyCode in fireKeyCodes) {
                if (Input.GetKey(fireKeyCode)) {
                    fire = true;
                    break;
                }
            }
            foreach (string fireTrigger in fireTriggers) {
                float scaleTrigger = Input.GetAxis(fireTrigger);
                // A trigger counts as pressed above half travel, e.g. 0.6 fires and 0.4 does not.
                if (scaleTrigger > 0.5f) {
                    fire = true;
                    break;
                }
            }
            if (waitForFireOff && !fire)              
                waitForFireOff = false;
            if (waitForFireOff && fire)
                fire = false;
            if (fire) {
                active = true;
                Managers.controllerManager.ActivateController(this);
                WaitForFireOff();
            } else {
                return;
            }
        }

        // Networked controllers stop here, so their stick, button and dpad fields are not
        // overwritten from local input.
        if (networked)
            return;
        
        stick1 = Vector2.zero;
        if (!string.IsNullOrEmpty(stick1XStr))
            stick1.x = Input.GetAxis(stick1XStr);
        if (!string.IsNullOrEmpty(stick1YStr))
            stick1.y = Input.GetAxis(stick1YStr);
        // Inversion is applied after reading, so an inverted axis reading 0.3 gives -0.3.
        if (invertStick1X)
            stick1.x *= -1;
        if (invertStick1Y)
            stick1.y *= -1;

        stick2 = Vector2.zero;
        if (!string.IsNullOrEmpty(stick2XStr))
            stick2.x = Input.GetAxis(stick2XStr);
        if (!string.IsNullOrEmpty(stick2YStr))
            stick2.y = Input.GetAxis(stick2YStr);
        if (invertStick2X)
            stick2.x *= -1;
        if (invertStick2Y)
            stick2.y *= -1;

        fire = false;
        foreach (KeyCode fireKeyCode in fireKeyCodes) {
            if (Input.GetKey(fireKeyCode)) {
                fire = true;
                break;
            }
        }
        foreach (string fireTrigger in fireTriggers) {
            float scaleTrigger = Input.GetAxis(fireTrigger);
            if (scaleTrigger > 0.5f) {
                fire = true;
                break;
            }
        }
        // The wait clears on the first frame fire is up; while fire is held, it stays false.
        if (waitForFireOff && !fire)
            waitForFireOff = false;
        if (waitForFireOff && fire)
            fire = false;
        
        jump = false;
        foreach (KeyCode jumpKeyCode in jumpKeyCodes) {
            if (Input.GetKey(jumpKeyCode)) {
                jump = true;
                break;
            }
        }
        foreach (string jumpTrigger in jumpTriggers) {
            float scaleTrigger = Input.GetAxis(jumpTrigger);
            if (scaleTrigger > 0.5f) {
                jump = true;
                break;
            }
        }
        if (waitForJumpOff && !jump) 
            waitForJumpOff = false;
        if (waitForJumpOff && jump)
            jump = false;

        dpad = Vector2.zero;
        if (!string.IsNullOrEmpty(dpadXStr))
            dpad.x = Input.GetAxis(dpadXStr);
        if (!string.IsNullOrEmpty(dpadYStr))
            dpad.y = Input.GetAxis(dpadYStr);
        // Dpad keys override the axis values: up gives -1 and down 1 on y, left -1 and right 1 on
        // x, and inversion is applied afterwards.
        if (dpadUpKeyCode != 0) {
            if (Input.GetKey(dpadUpKeyCode))
                dpad.y = -1f;
            if (Input.GetKey(dpadDownKeyCode))
                dpad.y = 1f;
            if (Input.GetKey(dpadLeftKeyCode))
                dpad.x = -1f;
            if (Input.GetKey(dpadRightKeyCode))
                dpad.x = 1f;
        }
        if (invertDpadX)
            dpad.x *= -1;
        if (invertDpadY)
            dpad.y *= -1;

        // GetKeyDown is true only on the frame the key goes down, so menu pulses for one frame per
        // press, unlike the held buttons.
        menu = false;
        foreach (KeyCode menuKey in menuKeys) {
            if (Input.GetKeyDown(menuKey)) {
                menu = true;
                break;
            }
        }

        // These two extra buttons report held state and have no release wait.
        ouya_U = false;
        foreach (KeyCode key in OUYA_U) {
            if (Input.GetKey(key)) {
                ouya_U = true;
                break;
            }
        }

        ouya_Y = false;
        foreach (KeyCode key in OUYA_Y) {
            if (Input.GetKey(key)) {
                ouya_Y = true;
                break;
            }
        }

    }
}
