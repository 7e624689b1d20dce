/*
 * Drives one computer-controlled Character each frame through a two-state machine, attacking or
 * navigating, with SetState stamping stateStartTime so both states time out after maxAttackTime or
 * maxNavigatingTime. DoAI is the per-frame entry point. It resolves the Character from obj if
 * needed and switches to attacking when health drops while navigating. While attacking, it takes
 * the closest target from Managers.aiManager, turns toward it and fires when facing it with a
 * clear line past scenery. When the weapon, target, range or sight check fails, it falls back to
 * Navigate, which walks between nav points of the assigned AINavNetwork list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterAI {
    public GameObject obj;
    public Character character;

    public NavPoint targetNavPoint;
    public Character attackTarget;

    /// <summary>
    /// Starts in attacking, so the first DoAI looks for a target; if it finds none, it drops to
    /// navigating in that same frame.
    /// </summary>
    public AiState state = AiState.attacking;
    public float maxNavigatingTime = 4;
    public float maxAttackTime = 5;
    private float stateStartTime;

    /// <summary>
    /// Bit mask holding only the Scenery layer; the line-of-sight Linecast in DoAI tests against
    /// this layer alone.
    /// </summary>
    public LayerMask sceneryLayer = 1 << LayerMask.NameToLayer("Scenery");

    public List<AINavNetwork> aiNavNetworks;

    /// <summary>
    /// Health seen on the previous DoAI call; a lower current value counts as being hit.
    /// </summary>
    private float lastHealth;
    /// <summary>
    /// The nav point most recently reached, used to avoid heading straight back to it.
    /// </summary>
    private NavPoint prevNavPoint;

    // =============================

    public void Reset() {
        SetState(AiState.attacking);
        targetNavPoint = null;
        attackTarget = null;
        // Taking the current health as the baseline keeps the next DoAI from reading an earlier,
        // higher value as damage.
        lastHealth = character.health;
    }

    /// <summary>
    /// Runs one frame of AI and must be called every frame, since the timers compare Time.time with
    /// stateStartTime and turning scales by Time.deltaTime. It returns at once while neither
    /// character nor obj is set.
    /// </summary>
    public void DoAI() {
        if (character == null) {
            if (obj != null)
                character = obj.GetComponent<Character>();
            else
                return; // no character available yet
        }

        // did we get injured?
        if (character.health < lastHealth && state == AiState.navigating) {
            // Being hit while navigating breaks off the walk and restarts the attack timer; a hit
            // while already attacking does not reset the timer.
            SetState(AiState.attacking);
        }
        lastHealth = character.health;

        switch (state) {
            case AiState.navigating:
                Navigate();
                break;
            case AiState.attacking:
                Weapon weapon = character.GetCurrentWeapon();

                if (weapon == null) {                           // no weapon? go navigating
                    SetState(AiState.navigating);
                    Navigate();
                } else if (character.activeWeaponId == -1) {    // no weapon? go navigating
                    SetState(AiState.navigating);
                    Navigate();
                } else if (Time.time > stateStartTime + maxAttackTime) {
                    attackTarget = null;
                    SetState(AiState.navigating);
                } else {
                    // ai control
                    if (attackTarget == null) { // find attackTarget
                        // Takes the first entry of the list from the AI manager; a null or empty
                        // list leaves attackTarget null, which leads to navigating below.
                        List<Character> closestCharacters = Managers.aiManager.FindClosestCharacter(character);
                        if (closestCharacters != null) {
                            if (closestCharacters.Count > 0) {
                                attackTarget = closestCharacters[0];                                
                            }
                        }
                    }
                    if (attackTarget != null) {
                        // A target more than maxAttackHeightDifference above or below is dropped;
                        // the rest of this frame then skips aiming, and the next frame searches
                        // again.
                        if (Mathf.Abs(character.transform.position.y - attackTarget.transform.position.y) > Managers.aiManager.maxAttackHeightDifference) {
                            attackTarget = null;
                        } else {
							Debug.DrawRay(character.transform.position, (attackTarget.transform.position - character.transform.position) * 0.8f, Color.yellow);
                        }
                    } else {
                        SetState(AiState.navigating);
                        Navigate();
                        break;
                    }

                    float maxRange = 0;
                    float targetDistance = float.PositiveInfinity;
                    if (attackTarget != null) {
                        maxRange = weapon.GetMaxRange();
                        // Chainsaws get three times their range for this disengage check only,
                        // e.g. a max range of 2 keeps a target engaged up to 6 units away.
                        if (weapon.type == WeaponType.Chainsaw) {
                            maxRange *= 3;
                        }
                        targetDistance = Vector3.Distance(character.transform.position, attackTarget.transform.position);

                        if (targetDistance > maxRange) {
                            attackTarget = null;
                            SetState(AiState.navigating);
                            Navigate();
                            break;
                        }
                    }

                    if (attackTarget != null) {
                        // set orientation
                        Vector3 normAttackTargetPosition = (attackTarget.transform.position - character.framePos).normalized;
                        // Blends the facing toward the target by turnSpeed * deltaTime per frame,
                        // e.g. turnSpeed 5 at 0.02 s moves 10% of the remaining way, so the turn
                        // is gradual.
                        character.SetCharacterDirection(Vector3.Lerp(
                            character.GetCharacterDirection(), normAttackTargetPosition, character.turnSpeed * Time.deltaTime));


                        // target facing
                        float moveVectorAngle = Vector3.Angle(character.transform.forward, attackTarget.transform.position - character.transform.position);
						
                        // Only within 35 degrees of the target does the AI try to shoot; outside
                        // that cone it marks itself as turning.
                        if (moveVectorAngle < 35) {
                            bool isFiringState = character.GetCharacterState(PlayerState.firing);
                            character.SetCharacterState(PlayerState.running, true);

                            // line of sight? ignore hits with Scenery
							if (!Physics.Linecast(character.framePos + character.transform.up * 0.5f,
                                             attackTarget.transform.position + attackTarget.transform.up * 0.5f, sceneryLayer)) {
                                // shoot
                                character.SetCharacterState(PlayerState.firing, false);
                                if (!isFiringState) //crappy hack to make weapons fire state less jerky
                                    character.lastStartFiringTime = Time.time;
                            } else {
                                // go back to navigating since there is a wall in the way
                                SetState(AiState.navigating);
                                // Cuts this navigating spell to about half a second before
                                // Navigate hands back to attacking. With maxNavigatingTime 4 at
                                // Time 10, stateStartTime becomes 6.5 and the timeout passes at
                                // 10.5, unless Navigate restarts the timer by picking or reaching
                                // a nav point.
                                stateStartTime = Time.time - maxNavigatingTime + 0.5f;
                                Navigate();
                                break;
                            }
                        } else {
                            character.SetCharacterState(PlayerState.turning, true);
                        }

                        // A target more than 90 degrees off, i.e. behind, also sets running, on
                        // top of turning.
                        if (moveVectorAngle > 90) {
                            character.SetCharacterState(PlayerState.running, true);
                        }

                        // Characters that cannot run and fire stop moving while engaged, clearing
                        // the running state set above.
                        if (!character.runAndFire) {
                            character.ClearCharacterState(PlayerState.running);
                            character.SetCharacterState(PlayerState.turning, false);
                        }
                    }
                }
                break;
        }
    }

    // =======================================
    private void Navigate() {

        // Walking never uses the turning state, so any turning set by the attack branch is cleared
        // first.
        character.ClearCharacterState(PlayerState.turning);

        // With no networks the AI just stands still; both checks return before the timeout check,
        // so the state stays navigating.
        if (aiNavNetworks == null) {
            Debug.Log("No aiNavNetwork set!");
            return;
        }
        if (aiNavNetworks.Count < 1) {
            Debug.Log("No aiNavNetwork set!");
            return;
        }

        // Ends navigating after maxNavigatingTime (4 s by default) and hands back to attacking;
        // the state test stops this from firing when the state is not navigating.
        if (Time.time > stateStartTime + maxNavigatingTime &&
            state == AiState.navigating) {
            SetState(AiState.attacking);
            return;
        }

        // With no current goal, picks the nearest nav point across every network; on equal
        // distances the later network wins, since only strictly farther points are skipped.
        if (targetNavPoint == null && obj != null && character != null) {
            NavPoint closestNavPoint = null;
            float distance = float.PositiveInfinity;
            foreach (AINavNetwork aiNavNetwork in aiNavNetworks) {
                NavPoint navPoint = aiNavNetwork.FindClosestNavPoint(obj.transform.position, null);
                if (navPoint == null)
                    continue;
                float tryDistance = Vector3.Distance(obj.transform.position, navPoint.trans.position);
                if (tryDistance > distance)
                    continue;                  
                closestNavPoint = navPoint;
                distance = tryDistance;
            }
            // If no network returned a point, no goal is set and the character does not move this
            // frame.
            if (distance == float.PositiveInfinity || closestNavPoint == null) {
                Debug.Log("Could NOT FindClosestNavPoint");
                return;
            }
            targetNavPoint = closestNavPoint;
            // Picking a fresh goal restarts the navigating timer.
            stateStartTime = Time.time;
        }

        if (targetNavPoint == null)
            return;

        // Being within the point's reachDist counts as arrival: a random network is picked and
        // asked for a random connection of the reached point.
        if (Vector3.Distance(character.gameObject.transform.position, targetNavPoint.trans.position) <= targetNavPoint.reachDist) {
            NavPoint navPoint = targetNavPoint;
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count - 1.
            int random = UnityEngine.Random.Range(0, aiNavNetworks.Count);
            targetNavPoint = aiNavNetworks[random].GetRandomConnection(targetNavPoint);
            // If the random pick leads straight back to the previous point, GetNextConnection is
            // asked instead. The exception is frames whose number is a multiple of 30, so the way
            // back is still taken now and then.
            if (targetNavPoint == prevNavPoint && Time.frameCount % 30 != 0)   // usually try to get another nav point
                targetNavPoint = aiNavNetworks[random].GetNextConnection(navPoint);
            prevNavPoint = navPoint;
            // Each arrival restarts the timer, so the navigating timeout measures time since the
            // last arrival or goal selection.
            stateStartTime = Time.time;
        } else {

            if (Time.time > stateStartTime + maxNavigatingTime) {
                NavPoint closestNavPoint = null;
                float distance = float.PositiveInfinity;
                foreach (AINavNetwork aiNavNetwork in aiNavNetworks) {
                    NavPoint navPoint = aiNavNetwork.FindClosestNavPoint(obj.transform.position, targetNavPoint);
                    if (navPoint == null)
                        continue;
                    float tryDistance = Vector3.Distance(obj.transform.position, navPoint.trans.position);
                    if (tryDistance > distance)
                        continue;
                    closestNavPoint = navPoint;
                    distance = tryDistance;
                }
                if (distance == float.PositiveInfinity || closestNavPoint == null) {
                    Debug.Log("Could NOT FindClosestNavPoint");
                    return;
                }

                stateStartTime = Time.time;
            }
        }

        if (targetNavPoint != null) {          
            // Steers straight at the goal's position and runs; there is no path-finding between
            // nav points here.
            character.SetCharacterDirection((targetNavPoint.trans.position - obj.transform.position).normalized);
            character.SetCharacterState(PlayerState.running, true);
        }
    }

    /// <summary>
    /// All timeouts measure from stateStartTime, so every call restarts them, even when the state
    /// does not change.
    /// </summary>
    public void SetState(AiState state) {
        this.state = state;
        stateStartTime = Time.time;
    }
}
