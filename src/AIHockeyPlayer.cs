/*
 * Drives one air-hockey paddle from FixedUpdate once Initialise has stored the scene objects and
 * Activate has set isActive after a delay. Every thinkTime seconds it re-rolls the offence or
 * defence choice, the strike aim, the defence pattern, a speed factor and the aiming error. Every
 * reactionTime seconds it samples the puck with that error and picks a target point. When the puck
 * is outside its half it runs the chosen defence pattern; otherwise it decides by dead zone,
 * strike in progress, and whether the puck is ahead of, behind or level with the paddle. Each
 * target goes to the BattonController, and the strike flags are cleared by coroutines or by
 * HasStruckPuc.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// AI player for hockey game. 
///Scene needs a game manager with playstopper for the start and end of game m/ment 
/// *Starttime - reset to predefined pos with delay.
/// </summary>
public class AIHockeyPlayer : MonoBehaviour {

    /// <summary>
    /// FixedUpdate only tests for GoalSored. StrikeOnGoal and ShootAtTarget set OffensiveStrike,
    /// and UpdateFSM sets the rest.
    /// </summary>
    public enum AIState {
        DefensePassive,
        DefenseActive,
        OffensiveMove,
        OffensiveStrike,
        GoalSored
    }

    /// <summary>
    /// These are the inputs to UpdateFSM, named to match the AIState they may lead to.
    /// </summary>
    public enum AITransition {
        DefensePassive,
        DefenseActive,
        OffensiveMove,
        OffensiveStrike,
        GoalSored
    }

    /// <summary>
    /// MakeStrategyDecision only assigns Offense or Defense. GetPosture treats every value other
    /// than Offense as defensive.
    /// </summary>
    public enum PlayStrategy {
        Neutral,
        Offense,
        Defense
    }

    /// <summary>
    /// Chooses which positioning method FixedUpdate calls on each reaction tick while the puck is
    /// outside the AI half.
    /// </summary>
    public enum DefenceStrategy {
        Stationary,
        DefendGoalArea,
        DefendPucPosition,
        DefendGoalLine,
        Patrol
    }

    /// <summary>
    /// Chooses the aim point used by StrikeOnGoal and MoveToAttackPosition. MakeStrikeDecision only
    /// picks DeadOn, Left, Right or Centre.
    /// </summary>
    public enum StrikeStrategy {
        DeadOn,
        Left,
        Right,
        Centre,
        BounceLeft,
        BounceRight
    }

    //debug flag
    public bool isLogging;

    //public interface
    public float aggression = 0.5f; //Bias towards playStrategy defensive (0) or offensive (1) behaviour
    /// <summary>
    /// Initialise multiplies this by the controller's max move speed to get the normal paddle
    /// speed.
    /// </summary>
    public float agility = 0.5f; //How quickly the batton H. cont range batton (0) slow to (1) fast . based on base MaxMove 
    /// <summary>
    /// Initialise multiplies this by the same max move speed to get the strike speed.
    /// ResetStrikeSpeed applies that speed for two seconds per strike.
    /// </summary>
    public float attack = 2f; //How hard player can hit puc. cont range  (0) soft to (1) medium set with multiplyer on Batton base MaxMove 
    /// <summary>
    /// FixedUpdate compares this against thinkTimer, which grows by the fixed step.
    /// </summary>
    public float thinkTime = 5f; //Seconds before new action determined.
    public float rechargeTime = 3f; //Seconds support with next strike.
    public float reactionTime = 0.4f; //simulate seconds before reaction to puc.
    /// <summary>
    /// This is the lower bound of the random factor drawn each think. For example, 0.5 scales both
    /// speeds by a value between 0.5 and 1.
    /// </summary>
    public float speedFuzz = 0.5f;// adjust bought speed up and down by this amount affects different speeds
    public float inaccuracy = 0.5f; //micro mistakes in accurcy adjust puc position random extra bit
    /// <summary>
    /// Patrol passes this straight to SetMaxMoveSpeed, unscaled by the speed factor. It stays in
    /// force until the next SetMaxMoveSpeed call.
    /// </summary>
    public float patrolSpeed = 60f; //could be in speed amount added to speedfuzz
    public PlayStrategy playStrategy = PlayStrategy.Defense;
    public DefenceStrategy defenceStrategy = DefenceStrategy.DefendGoalArea;

    //scene variables
    private Vector3 desiredPosition = Vector3.zero;
    /// <summary>
    /// Puck position plus the current fuzzy offset, with the paddle's z. It is refreshed by
    /// Initialise and on each reaction tick.
    /// </summary>
    private Vector3 pucPosition = Vector3.zero;
    private Puc puc;
    private BattonController battonController;
    private Table table;
    /// <summary>
    /// SetupPatrolPoints sets this back to 0 on every think.
    /// </summary>
    public int iCurrentPatrolPoint = 0;
    private Vector2[] patrolPoints;
    /// <summary>
    /// Nothing runs in Update or FixedUpdate until StartAI or SetActive sets this.
    /// </summary>
    private bool isActive;
    private float battonRadius;
    private float battonDiameter;
    private float thinkTimer;
    /// <summary>
    /// Dead-zone time added per reaction tick. AutoPushPuc fires once it passes 3, and it resets to
    /// 0 only then.
    /// </summary>
    private float accumDeadZoneTime;
    private float reactionTimer;
    /// <summary>
    /// When false, the think timer still wraps to zero, but nothing is re-rolled.
    /// </summary>
    public bool isThink = true;
    //Fuzzy variables
    private float baseMovementSpeed = 1f;
    /// <summary>
    /// These are the unfuzzed speeds set in Initialise. Each think derives movementSpeed and
    /// attackSpeed from them.
    /// </summary>
    private float baseAttackSpeed = 1f;
    private float movementSpeed = 1f;
    private float attackSpeed = 1f;
    private float fuzzyOffsetX;
    private float fuzzyOffsetY;

    //AI state storage
    public AIState aiState = AIState.DefensePassive;
    public StrikeStrategy strikeStrategy;
    /// <summary>
    /// canStrike gates new strikes. isStriking marks a strike in progress. isResetStriking is true
    /// while ResetStrike waits out rechargeTime.
    /// </summary>
    public bool canStrike;
    public bool isStriking;
    public bool isResetStriking;


    /// <summary>
    /// True when the puck's y is at least one paddle radius above the paddle's y. This is
    /// recomputed only on reaction ticks inside the AI half.
    /// </summary>
    bool isPucBehind;

    /// <summary>
    /// Call to prime the AI player with all of the required information... :)
    /// </summary>
    /// <param name="battonController"></param>
    /// <param name="puc"></param>
    /// <param name="table"></param>
    /// <param name="playerGoal1"><b>The Goal which you are aiming for!...</b></param>
    /// <param name="playerGoal2"><b>The Goal you normally defend</b></param>
    public void Initialise(BattonController battonController, Puc puc, Table table, GameObject playergoal1, GameObject playergoal2) {
        this.battonController = battonController;
        this.puc = puc;
        this.table = table;
        aiState = AIState.DefensePassive;
        canStrike = true;
        // Called before the speed and radius setup below.
        battonController.ActivateTouch(11);
        // The radius is half the renderer's bounds height. It sizes all the offsets used below.
        battonRadius = battonController.GetComponent<Renderer>().bounds.size.y / 2f;
        battonDiameter = battonRadius * 2f;
        // For example, a max speed of 10 with agility 0.5 and attack 2 gives a movement speed of 5
        // and an attack speed of 20.
        float maxMoveSpeed = battonController.GetMaxMoveSpeed();
        //set actual batton speed
        movementSpeed = (maxMoveSpeed * agility);
        attackSpeed = (maxMoveSpeed * attack);
        //set base batton speed
        this.baseMovementSpeed = movementSpeed;
        this.baseAttackSpeed = attackSpeed;
        battonController.SetMaxMoveSpeed(movementSpeed);
        // The patrol points depend on battonRadius, so this runs after the radius is set.
        SetupPatrolPoints();
        // The offset is drawn first so that the first puck sample already carries error. The
        // fields start at zero, so without this call the sample would be exact.
        UpdateFuzzyOffset();
        pucPosition = GetPucFuzzyPosition();
    }



    /// <summary>
    /// Waits t seconds, then enables play. Until then Update and FixedUpdate do nothing.
    /// </summary>
    IEnumerator StartAI(float t) {
        yield return new WaitForSeconds(t);
        isActive = true;
    }

    /// <summary>
    /// Activate the AI to play the game!...
    /// </summary>
    internal void Activate() {
        // The delay is 1 second, or 2 seconds if the puck starts in the AI half.
        float t = 1f;
        if (puc.isInAIHalf) {
            t = 2f;
        }
        StartCoroutine(StartAI(t));
    }

    void Update() {
        if (isActive) {
            if (isLogging) {
                // The line is red while a strike is flagged and white otherwise.
                Debug.DrawLine(battonController.transform.position, desiredPosition, isStriking ? Color.red : Color.white);
            }
        }
    }

    void FixedUpdate() {
        if (isActive) {
            // After a goal the paddle runs DefendGoalArea every physics step, with no think or
            // reaction timing. It stays there until UpdateFSM moves the state out of GoalSored.
            if (aiState == AIState.GoalSored) {
                DefendGoalArea();
            } else {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so both timers count
                // physics time.
                thinkTimer += Time.deltaTime;
                if (thinkTimer > thinkTime) {
                    thinkTimer = 0f;
                    //Only affects the strategys
                    if (isThink) {
                        // The points are rebuilt from the table each think, so table changes are
                        // picked up and the patrol restarts at point 0.
                        SetupPatrolPoints();
                        //Only affects the strategys
                        MakeStrategyDecision();
                        //Strike Decision
                        MakeStrikeDecision();
                        //Defense Decision
                        MakeDefenseDecision();
                        //Randomly adjust speeds
                        float fuzz = UnityEngine.Random.Range(speedFuzz, 1f);
                        // For example, a base movement speed of 5 with a factor of 0.8 gives 4.
                        // The attack speed uses the same factor.
                        movementSpeed = baseMovementSpeed * fuzz;
                        attackSpeed = baseAttackSpeed * fuzz;

                        //Only update movement if not striking
                        if (!isStriking) {
                            battonController.SetMaxMoveSpeed(movementSpeed);
                        }
                        //Update Fuyz offets
                        UpdateFuzzyOffset();
                    }
                }
                //Only perform AI state tracking when reaction timeout is past...
                reactionTimer += Time.deltaTime;
                // Decisions happen only on these ticks, so with a reactionTime of 0.4 the paddle
                // re-targets at most 2.5 times per second.
                if (reactionTimer > reactionTime) {
                    reactionTimer = 0f;
                    //Update the puc's position randomly to provide fuzzy approximation
                    pucPosition = GetPucFuzzyPosition();
                    //Track the state of the game
                    if (!puc.isInAIHalf) {
                        //Strike Reset
                        canStrike = true;
                        isStriking = false;
                        isResetStriking = false;
                        switch (defenceStrategy) {
                            case DefenceStrategy.Stationary:
                                DefendGoalCentre();
                                break;
                            case DefenceStrategy.DefendGoalArea:
                                DefendGoalArea();
                                break;
                            case DefenceStrategy.DefendPucPosition:
                                TrackPucHorizontal();
                                break;
                            case DefenceStrategy.DefendGoalLine:
                                DefendGoalLine();
                                break;
                            case DefenceStrategy.Patrol:
                                Patrol();
                                break;
                        }
                        if (isStriking && !isResetStriking) {
                            StartCoroutine(ResetStrike(rechargeTime));
                        }
                    } else {
                        // Y grows towards the AI goal (playergoal2), so "behind" means between the
                        // paddle and its own goal.
                        isPucBehind = ((puc.transform.position.y) >= (battonController.transform.position.y + (battonRadius)));
                        // The order matters. The dead zone takes priority, then a strike already
                        // in progress, then the puck's y relative to the paddle.
                        if (puc.isInDeadZone) {
                            HandleDeadZoneScenario();
                        }
                        else if (isStriking) {
                            HandleStrikingBehaviour();
                        }
                        else if (puc.transform.position.y < (battonController.transform.position.y - battonRadius)) {
                            HandlePucInfrontScenario();
                        }
                        else if (isPucBehind) {
                            HandlePucBehindScenario();
                        }
                        else {
                            HandlePucAlongside();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a y offset added to topDefenseY. For example, with aggression 0.25 and a diameter of
    /// 2, Offense gives −0.5, so the paddle sits towards the opponent; any other strategy gives
    /// +1.5, so it sits back.
    /// </summary>
    public float GetPosture() {
        if (playStrategy == PlayStrategy.Offense) {
            return -aggression * battonDiameter;
        }
        else {
            return (1 - aggression) * battonDiameter;
        }
    }

    #region Decision Making Functions

    private void MakeDefenseDecision() {
        // The odds are 20% Stationary, 20% DefendPucPosition, 20% DefendGoalLine, 30%
        // DefendGoalArea and 10% Patrol.
        float k = Random.Range(0f, 1f);
        if (k < 0.2f) {
            defenceStrategy = DefenceStrategy.Stationary;
        }
        else if (k < 0.4f) {
            defenceStrategy = DefenceStrategy.DefendPucPosition;
        }
        else if (k < 0.6f) {
            defenceStrategy = DefenceStrategy.DefendGoalLine;
        }
        else if (k < 0.9f) {
            defenceStrategy = DefenceStrategy.DefendGoalArea;
        }
        else
            defenceStrategy = DefenceStrategy.Patrol;
        if (isLogging) {
            Debug.Log("Defence:" + defenceStrategy);
        }
    }
    /// <summary>
    /// Alternate random attack types.
    /// </summary>
    private void MakeStrikeDecision() {
        // The odds are 20% Left, 20% Right, 30% Centre and 30% DeadOn.
        float k = Random.Range(0f, 1f);
        if (k < 0.2f) {
            strikeStrategy = StrikeStrategy.Left;
            if (isLogging) {
                Debug.Log("Strike goal left!");
            }
        }
        else if (k < 0.4f) {
            strikeStrategy = StrikeStrategy.Right;
            if (isLogging) {
                Debug.Log("Strike goal right!");
            }
        }
        else if (k < 0.7f) {
            strikeStrategy = StrikeStrategy.Centre;
            if (isLogging) {
                Debug.Log("Strike goal centre!");
            }
        }
        else {
            if (isLogging) {
                Debug.Log("Strike dead on!");
            }
            strikeStrategy = StrikeStrategy.DeadOn;
        }
    }
    /// <summary>
    /// Defensive vs offensive
    /// </summary>
    private void MakeStrategyDecision() {
        float k = Random.Range(0f, 1f);
        // With aggression 0.7, about 70% of thinks choose Offense.
        if (k < aggression) {
            playStrategy = PlayStrategy.Offense;
        }
        else
            playStrategy = PlayStrategy.Defense;
    }
    #endregion

    #region Scenario Handling Functions
    /// <summary>
    /// Middle of table no where near goal.
    /// </summary>
    private void HandleDeadZoneScenario() {
        // A near-still puck is struck if allowed. Otherwise the paddle guards a post and, after
        // enough time, the puck is nudged.
        if (puc.isAlmostStationary) {
            if (canStrike) {
                if (isLogging) {
                    Debug.Log("deadzone:Almost Stationary strike");
                }
                HandleStrikingBehaviour();
            } else {
                if (isLogging) {
                    Debug.Log("In deadzone:Almost Stationary defend post ");
                }
                DefendGoalPost();
                // Only counts while the puck sits still in the dead zone and no strike is allowed;
                // this runs once per reaction tick, so each call adds reactionTime, and after 3
                // seconds the puck is pushed.
                accumDeadZoneTime += reactionTime;
                if (accumDeadZoneTime > 3f) {
                    accumDeadZoneTime = 0f;
                    AutoPushPuc();
                }

            }
        } else if (puc.isOnGoal) {
            if (canStrike) {
                if (isLogging) {
                    Debug.Log("deadzone:strike");
                }
                HandleStrikingBehaviour();
            }
            else {
                DefendGoalPost();
            }
        }
        else {
            DefendGoalPost();
        }
    }

    void AutoPushPuc() {
        // The force points from the puck to the world origin at 0.4 of the offset. For example, a
        // puck at (2,1) gets (−0.8,−0.4). The z is dropped when passed to Rigidbody2D.
        Vector3 diff = ((Vector3.zero) - puc.transform.position);
        float m = 0.2f;
        diff.Scale(new Vector3(m, m, 1));
        diff = diff * 2;
        puc.GetComponent<Rigidbody2D>().AddForce(diff);
    }

    /// <summary>
    /// In Offense the paddle strikes if it is within 4 units of the real puck and a strike is
    /// allowed; otherwise it moves to the attack position.
    /// </summary>
    private void HandlePucInfrontScenario() {
        if (playStrategy == PlayStrategy.Offense) {
            if (canStrike) {
                if ((battonController.transform.position - puc.transform.position).magnitude < 4f) {
                    HandleStrikingBehaviour();
                }
                else {
                    MoveToAttackPosition();
                }
            }
            else {
                MoveToAttackPosition();
            }
        }
        else {
            // In Defense a slow puck (speed under 5) or one whose y velocity is below 3 is
            // attacked. Note that any puck moving towards lower y passes this test.
            if (puc.GetComponent<Rigidbody2D>().velocity.magnitude < 5f || puc.GetComponent<Rigidbody2D>().velocity.y < 3f) {
                if (canStrike) {
                    // This distance uses the fuzzy puck position with a 3-unit reach, unlike the
                    // 4-unit check on the real puck above.
                    if ((battonController.transform.position - pucPosition).magnitude < 3f) {
                        HandleStrikingBehaviour();
                    }
                    else {
                        MoveToAttackPosition();
                    }
                }
                else {
                    MoveToAttackPosition();
                }
            }
            else if (puc.isOnGoal) {
                DefendGoalLine();
            }
            else {
                if (canStrike) {
                    if ((battonController.transform.position - puc.transform.position).magnitude < 3f) {
                        HandleStrikingBehaviour();
                    }
                    else {
                        DefendGoalArea();
                    }
                }
                else {
                    DefendGoalArea();
                }
            }
        }
    }

    private void HandlePucBehindScenario() {
        if (isLogging) {
            Debug.Log("Puc behind Defense Move");
        }
        // Both branches strike; only the log message differs. HandleStrikingBehaviour itself backs
        // away if the hit would head for the own goal.
        if (puc.isOnGoal) {
            if (isLogging) {
                Debug.Log("Intersect Puc");
            }
            HandleStrikingBehaviour();
        }
        else {
            if (isLogging) {
                Debug.Log("Knock Puc off course");
            }
            HandleStrikingBehaviour();
        }
    }

    private void HandlePucAlongside() {
        if (isLogging) {
            Debug.Log("HandlePucAlongside");
        }
        // A level puck is struck only if it is on goal or nearly still and no recharge is running.
        // Otherwise the paddle steps aside.
        if (puc.isOnGoal || puc.isAlmostStationary) {
            if (!isResetStriking) {
                HandleStrikingBehaviour();
            } else {
                AvoidPucDefense();
            }
        } else {
            AvoidPucDefense();
        }
    }

    /// <summary>
    /// Check for auto collision
    /// </summary>
    /// <returns></returns>
    private bool WillHittingPucScoreOwnGoal() {
        // The ray is cast from the puck along the paddle-to-puck direction, which is the direction
        // a hit would push it. It reports true if any hit within 10 units is named exactly
        // "GoalBlockTop".
        Vector3 TargetDir = puc.transform.position - battonController.transform.position;
        RaycastHit2D[] hitCol = Physics2D.RaycastAll(puc.transform.position, TargetDir, 10.0f); //second value is vector direction
        if (hitCol.Length > 0) {
            for (int i=0; i<hitCol.Length; i++) {
                if (hitCol[i].collider != null) {
                    if (hitCol[i].transform.GetComponent<Collider2D>().name == "GoalBlockTop") {
                        if (isLogging) {
                            Debug.Log("Will hit:" + hitCol[i].transform.GetComponent<Collider2D>().name);                            
                            Debug.DrawRay(puc.transform.position, TargetDir * 5f, Color.red);
                        }
                        return true;
                    }
                }
            }
        }
        if (isLogging) {
            Debug.DrawRay(puc.transform.position, TargetDir * 5f, Color.green);
        }
        return false;
    }

    
    /// <summary>
    /// Moves out of way of puc
    /// </summary>
    private void AvoidPucDefense() {
        if (isLogging) {
            Debug.Log("Avoid Puc Defense");
        }
        //move out the way at the side of the puc
        float xAvoidAmount = battonRadius * 3f;
        if (transform.position.x <= puc.transform.position.x) {
            //moving left            
            desiredPosition = new Vector3(puc.transform.position.x- xAvoidAmount, Mathf.Clamp((puc.transform.position.y+ xAvoidAmount), 0f, table.playergoal2.transform.position.y-(battonRadius* 1.1f)), battonController.transform.position.z);
        } else {
            //moving right
            desiredPosition = new Vector3(puc.transform.position.x + xAvoidAmount, Mathf.Clamp((puc.transform.position.y + xAvoidAmount), 0f, table.playergoal2.transform.position.y-(battonRadius * 1.1f)), battonController.transform.position.z);
        }
        UpdateBattonToDesiredPosition();
    }

    /// <summary>
    /// Defend Area - half way to puc
    /// </summary>
    private void DefendGoalArea() {
        // The paddle goes halfway across to the fuzzy puck's x (a puck at x = 4 gives x = 2), at
        // the posture-adjusted defence line.
        float desiredX = (pucPosition.x / 2f);
        desiredPosition = new Vector3(desiredX, table.topDefenseY + GetPosture(), battonController.transform.position.z);
        UpdateBattonToDesiredPosition();
    }
    /// <summary>
    /// defend goal line - line up with touch line
    /// </summary>
    private void DefendGoalLine() {
        // The paddle goes to a quarter of the real puck's x, one diameter in front of the own
        // goal.
        desiredPosition = new Vector3(((puc.transform.position.x / 4f)), table.playergoal2.transform.position.y - (battonDiameter), battonController.transform.position.z);
        UpdateBattonToDesiredPosition();
    }

    private void DefendGoalCentre() {
        // The paddle sits at the goal's x, one diameter in front of the goal, whatever the puck is
        // doing.
        desiredPosition = new Vector3(((table.playergoal2.transform.position.x)), table.playergoal2.transform.position.y - (battonDiameter), battonController.transform.position.z);
        UpdateBattonToDesiredPosition();
    }

    private void DefendGoalPost() {
        // If a hit would send the puck into the own goal, the paddle steps aside instead.
        // Otherwise it goes to the post on the puck's side of x = 0.
        if (WillHittingPucScoreOwnGoal()) {
            AvoidPucDefense();
        }
        else {
            if (puc.transform.position.x < 0) {
                MoveToLeftGoalPost();
            }
            else {
                MoveToRightGoalPost();
            }
        }
    }

    void MoveToLeftGoalPost() {
        // The paddle is placed one radius inside the left post, and 1.1 radii in front of the goal
        // line so that it stays clear of the goal.
        desiredPosition = new Vector3(table.leftGoalPostX + battonRadius, table.playergoal2.transform.position.y - (battonRadius*1.1f), battonController.transform.position.z);
            UpdateBattonToDesiredPosition();
    }

    void MoveToRightGoalPost() {
        desiredPosition = new Vector3(table.rightGoalPostX - battonRadius, table.playergoal2.transform.position.y - (battonRadius*1.1f), battonController.transform.position.z);
        UpdateBattonToDesiredPosition();
    }

    private void TrackPucHorizontal() {
        // Dividing by 1.2 keeps the paddle slightly nearer the centre than the puck. For example,
        // a puck at x = 6 gives x = 5.
        float desiredX = pucPosition.x / 1.2f;
        //offensive micro dedfensive posture
        desiredPosition = new Vector3(desiredX, table.topDefenseY + GetPosture(), battonController.transform.position.z);
        UpdateBattonToDesiredPosition();
    }

    private void Patrol() {
        //Patrol around a zigzag pattern with random points
        Vector3 diff = new Vector3(transform.position.x - patrolPoints[iCurrentPatrolPoint].x, transform.position.y - patrolPoints[iCurrentPatrolPoint].y,0);
        if (diff.magnitude < 0.5f) {
            iCurrentPatrolPoint = UnityEngine.Random.Range(0, patrolPoints.Length);
        }
        desiredPosition = new Vector3(patrolPoints[iCurrentPatrolPoint].x, patrolPoints[iCurrentPatrolPoint].y, battonController.transform.position.z);
        battonController.SetMaxMoveSpeed(patrolSpeed);
        UpdateBattonToDesiredPosition();
    }

    private void HandleStrikingBehaviour() {
        // A near-still puck is always struck. A moving one is struck only if the own-goal ray
        // check passes; otherwise the paddle steps aside and clears isStriking.
        if (puc.isAlmostStationary) {
            StrikeOnGoal();
        }
        else {
            if (WillHittingPucScoreOwnGoal()) {
                AvoidPucDefense();
                isStriking = false;
            }
            else {
                StrikeOnGoal();
            }
        }
    }

    private void StrikeOnGoal() {
        switch (strikeStrategy) {
            case StrikeStrategy.DeadOn:
                // The target is the paddle position plus the offset from this object to the puck.
                // When this object and the paddle share a position, that is the real puck itself.
                Vector3 attackLine = puc.transform.position-transform.position;
                //Get vector to attack straight on
                desiredPosition = new Vector3((battonController.transform.position.x + attackLine.x), (battonController.transform.position.y + attackLine.y), transform.position.z);
                StartCoroutine(ResetStrikeSpeed(2f));
                UpdateBattonToDesiredPosition();
                aiState = AIState.OffensiveStrike;
                isStriking = true;
                break;
            case StrikeStrategy.Left:
                ShootAtTarget(new Vector3(table.leftGoalPostX, table.playergoal1.transform.position.y, battonController.transform.position.z));
                break;
            case StrikeStrategy.Right:
                ShootAtTarget(new Vector3(table.rightGoalPostX, table.playergoal1.transform.position.y, battonController.transform.position.z));
                break;
            case StrikeStrategy.Centre:
                ShootAtTarget(new Vector3(table.playergoal1.transform.position.x, table.playergoal1.transform.position.y, battonController.transform.position.z));
                break;
            case StrikeStrategy.BounceLeft:
                break;
            case StrikeStrategy.BounceRight:
                break;
        }
    }

    /// <summary>
    /// The Vector3 targets passed in convert to Vector2 here, so their z is dropped.
    /// </summary>
    void ShootAtTarget(Vector2 target) {
        // The aim point comes from the fuzzy puck, so strikes inherit the current inaccuracy.
        desiredPosition = GetAttackVector(target);
        StartCoroutine(ResetStrikeSpeed(2f));
        UpdateBattonToDesiredPosition();
        aiState = AIState.OffensiveStrike;
        isStriking = true;
    }

    /// <summary>
    /// Returns a point one paddle radius plus one puck radius from the fuzzy puck, towards the
    /// target.
    /// </summary>
    Vector3 GetAttackVector(Vector2 target) {
        //adjust striking the puc to the required position by converting it to a vector
        Vector2 diff = new Vector2(target.x - pucPosition.x, target.y - pucPosition.y);
        // For example, with a fuzzy puck at (0,0), a target at (0,−10), a paddle radius of 0.5 and
        // a puck radius of 0.3: reach is 0.8, scale is 0.08, and the result is (0,−0.8). If the
        // fuzzy puck sits exactly on the target, the magnitude is zero and the result's components
        // are not finite numbers.
        float reach = battonRadius + puc.pucRadius;
        float scale = reach / diff.magnitude;
        Vector2 pos = new Vector2(diff.x*scale, diff.y*scale);
        return (new Vector3((pucPosition.x + pos.x), (pucPosition.y + pos.y), battonController.transform.position.z));
    }

    /// <summary>
    /// Each strike aim gets its own staging point. The batton is sent to desiredPosition even for
    /// the bounce aims, which leave it unchanged.
    /// </summary>
    private void MoveToAttackPosition() {
        //move to a position behind the puc
        switch (strikeStrategy) {
            case StrikeStrategy.DeadOn:
                // DeadOn stages 3 units above the fuzzy puck in y, on the AI goal side.
                desiredPosition = new Vector3(pucPosition.x, pucPosition.y+3f, battonController.transform.position.z);
                break;
            case StrikeStrategy.Left:
                Vector3 leftAttack = GetAttackVector(new Vector2(table.leftGoalPostX, table.playergoal1.transform.position.y));
                // The point from GetAttackVector is shifted 3 units down in y.
                desiredPosition = new Vector3(leftAttack.x, leftAttack.y-3f, battonController.transform.position.z);
                break;
            case StrikeStrategy.Right:
                Vector3 rightAttack = GetAttackVector(new Vector2(table.rightGoalPostX, table.playergoal1.transform.position.y));
                desiredPosition = new Vector3(rightAttack.x, rightAttack.y-3f, battonController.transform.position.z);
                break;
            case StrikeStrategy.Centre:
                Vector3 centreAttack = GetAttackVector(new Vector2(table.playergoal1.transform.position.x, table.playergoal1.transform.position.y));
                desiredPosition = new Vector3(centreAttack.x, centreAttack.y-3f, battonController.transform.position.z);
                break;
            case StrikeStrategy.BounceLeft:
                break;
            case StrikeStrategy.BounceRight:
                break;
        }
        UpdateBattonToDesiredPosition();
    }

    /// <summary>
    /// Once per think time patrol points are setup.
    /// </summary>
    private void SetupPatrolPoints() {
        // Points 0 and 1 are near the left and right posts on the defence line. Points 2 and 3 are
        // at the same posts near the goal. Points 4 and 5 are at the goal's x, on the defence line
        // and one diameter from the goal.
        patrolPoints = new Vector2[6];
        patrolPoints[0] = new Vector2(table.leftGoalPostX + battonRadius, table.topDefenseY);
        patrolPoints[1] = new Vector2(table.rightGoalPostX - battonRadius, table.topDefenseY);
        patrolPoints[2] = new Vector2(table.leftGoalPostX + battonRadius, table.playergoal2.transform.position.y - (battonRadius*1.1f));
        patrolPoints[3] = new Vector2(table.rightGoalPostX - battonRadius, table.playergoal2.transform.position.y - (battonRadius*1.1f));
        patrolPoints[4] = new Vector2(table.playergoal2.transform.position.x, table.topDefenseY);
        patrolPoints[5] = new Vector2(table.playergoal2.transform.position.x, table.playergoal2.transform.position.y - battonDiameter);
        iCurrentPatrolPoint = 0;
    }
    #endregion
    #region Helper functions      
    /// <summary>
    /// The offset is fixed for a whole think period, so the error is a steady bias, not per-tick
    /// jitter.
    /// </summary>
    private Vector3 GetPucFuzzyPosition() {
        //Build a new position for the puc so that AI doesn't play perfectly!
        return new Vector3(puc.transform.position.x+fuzzyOffsetX, puc.transform.position.y+fuzzyOffsetY, battonController.transform.position.z);
    }
    /// <summary>
    /// For making mistakes with the ai.
    /// </summary>
    private void UpdateFuzzyOffset() {
        //Create an then get the puc position along with some offset to provide AI play and mistakes
        float x = UnityEngine.Random.Range(-puc.pucRadius, puc.pucRadius);
        // Each axis is drawn within ±pucRadius and scaled by inaccuracy. For example, a radius of
        // 0.3 and inaccuracy 0.5 give offsets within ±0.15.
        float y = UnityEngine.Random.Range(-puc.pucRadius, puc.pucRadius);
        fuzzyOffsetX = x*inaccuracy;
        fuzzyOffsetY = y*inaccuracy;
    }

    /// <summary>
    /// All strikes are blocked for the delay, then everything is cleared. isResetStriking stops
    /// HasStruckPuc and HandlePucAlongside from starting another.
    /// </summary>
    IEnumerator ResetStrike(float delay) {
        if (isLogging) {
            Debug.Log("ResetStrike");
        }
        canStrike = false;
        isResetStriking = true;
        isStriking = false;
        yield return new WaitForSeconds(delay);
        canStrike = true;
        isStriking = false;
        isResetStriking = false;
    }

    /// <summary>
    /// The attack speed is applied now, and after the delay the controller gets whatever
    /// movementSpeed holds at that moment.
    /// </summary>
    IEnumerator ResetStrikeSpeed(float delay) {
        battonController.SetMaxMoveSpeed(attackSpeed);
        yield return new WaitForSeconds(delay);
        battonController.SetMaxMoveSpeed(movementSpeed);
    }

    #endregion
    #region Finite State Machine

    /// <param name="transition"></param>
    internal void UpdateFSM(AITransition transition) {
        // Outside GoalSored, only the GoalSored transition changes the state. From GoalSored, any
        // other transition sets the matching state, and a GoalSored transition leaves it
        // unchanged.
        switch (aiState) {
            case AIState.DefensePassive:
                switch(transition) {
                    case AITransition.DefenseActive:
                        break;
                        case AITransition.OffensiveMove:
                        break;
                    case AITransition.OffensiveStrike:
                        break;
                    case AITransition.GoalSored:
                        aiState = AIState.GoalSored;
                        break;
                }
                break;
            case AIState.DefenseActive:
                switch (transition) {
                    case AITransition.DefensePassive:
                        break;
                    case AITransition.DefenseActive:
                        break;
                    case AITransition.OffensiveMove:
                        break;
                    case AITransition.OffensiveStrike:
                        break;
                    case AITransition.GoalSored:
                        aiState = AIState.GoalSored;
                        break;
                }
                break;
            case AIState.OffensiveMove:
                switch (transition) {
                    case AITransition.DefensePassive:
                        break;
                    case AITransition.DefenseActive:
                        break;
                    case AITransition.OffensiveStrike:
                        break;
                    case AITransition.GoalSored:
                        aiState = AIState.GoalSored;
                        break;
                }
                break;
            case AIState.OffensiveStrike:
                switch (transition) {
                    case AITransition.DefensePassive:
                        break;
                    case AITransition.DefenseActive:
                        break;
                    case AITransition.OffensiveMove:
                        break;
                    case AITransition.GoalSored:
                        aiState = AIState.GoalSored;
                        break;
                }
                break;
            case AIState.GoalSored:
                switch (transition) {
                    case AITransition.DefensePassive:
                        aiState = AIState.DefensePassive;
                        break;
                    case AITransition.DefenseActive:
                        aiState = AIState.DefenseActive;
                        break;
                    case AITransition.OffensiveMove:
                        aiState = AIState.OffensiveMove;
                        break;
                    case AITransition.OffensiveStrike:
                        aiState = AIState.OffensiveStrike;
                        break;
                }
                break;
        }

    }
    #endregion
    private void UpdateBattonToDesiredPosition() {
        // This is the only place targets reach the controller, so desiredPosition must be set
        // before each call.
        battonController.UpdatePosition(desiredPosition);
    }

    internal void SetActive(bool active) {
        // This only flips the flag; coroutines already started keep running and still change the
        // speeds and strike flags.
        isActive = active;
    }

    internal void HasStruckPuc() {
        // A hit steps the paddle aside and starts the recharge. Repeat calls during the recharge
        // are ignored.
        if (!isResetStriking) {
            if (isLogging) {
                Debug.Log("***HasStruckPuc***");
            }
            AvoidPucDefense();
            StartCoroutine(ResetStrike(rechargeTime));
        } 
    }
}
