/*
 * Patrols a list of world points by turning toward each one, moving to it and pausing there. While
 * patrolling, it hunts the first AntPlayerController that is inside its detection circle and not
 * hidden. Four flags (playerDetected, isTeleporting, isAttacking, isPreparingTakeoff) form the
 * alarm state: while any of them is set, scanning and new patrol legs are blocked and the rotate
 * and move loops exit. A hunt waits teleportDelay, jumps onto the player, counts down
 * attackTimerDuration and calls Deat on the player's AntEntity. After that, a player still within
 * smallRadius is attacked again; otherwise the bird snaps back to its start position and resumes
 * patrol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour
{
    [Header("Настройки движения")]
    public float moveSpeed = 4f;
    public float rotationSpeed = 200f;
    public float pointDuration = 1f;
    
    [Header("Точки патрулирования")]
    public List<Vector2> points = new List<Vector2>();
    /// <summary>
    /// True loops through the points as 0,1,2,0…; false walks back and forth, e.g. 0,1,2,1,0,1,2
    /// for three points.
    /// </summary>
    public bool cyclicPatrol = true;
    
    [Header("Обнаружение и телепортация")]
    public float initialDetectionRadius = 8f;
    public float minDetectionRadius = 2f;
    /// <summary>
    /// Seconds between spotting the player and jumping onto them; the hide state is checked again
    /// after this wait.
    /// </summary>
    public float teleportDelay = 1.5f;
    public float attackTimerDuration = 3f;
    /// <summary>
    /// Seconds the player must spend farther than smallRadius after an attack before the bird
    /// leaves.
    /// </summary>
    public float takeoffDelay = 2f;
    public float smallRadius = 1f;
    /// <summary>
    /// -1 sets every bit, so by default the scan sees all layers.
    /// </summary>
    public LayerMask playerLayer = -1;
    
    private int currentPointIndex = 0;
    private bool movingForward = true;
    /// <summary>
    /// isMoving covers turning and moving, and isWaiting covers the pause; a new patrol leg starts
    /// only when both are false, so a running leg is not doubled.
    /// </summary>
    private bool isWaiting = false;
    private bool isMoving = false;
    private bool playerDetected = false;
    private bool isTeleporting = false;
    private bool isAttacking = false;
    private bool isPreparingTakeoff = false;
    private float attackTimer = 0f;
    private float takeoffTimer = 0f;
    /// <summary>
    /// Shrinks on each teleport but is restored to initialDetectionRadius whenever a hunt ends.
    /// </summary>
    private float currentDetectionRadius;
    private AntPlayerController detectedPlayer;
    private AntEntity detectedAntEntity;
    /// <summary>
    /// Position at Start; every hunt ends by snapping the bird back here, not to the patrol point
    /// it was last near.
    /// </summary>
    private Vector2 originalPosition;
    
    void Start()
    {
        currentDetectionRadius = initialDetectionRadius;
        originalPosition = transform.position;
        
        if (points != null && points.Count > 0)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    void Update()
    {
        if (!playerDetected && !isTeleporting && !isAttacking && !isPreparingTakeoff)
        {
            CheckForPlayer();
        }
        if (playerDetected && isAttacking)
        {
            HandleAttackPhase();
        }
        if (isPreparingTakeoff)
        {
            HandleTakeoffPhase();
        }
    // Detection and attack above run even with no patrol points; only the patrol restart below
    // needs points.
    if (points == null || points.Count == 0) return;
        
        // Restarts patrol after a hunt or after a leg ended without scheduling the next one.
        if (!isMoving && !isWaiting && !playerDetected && !isTeleporting && !isAttacking && !isPreparingTakeoff)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    void CheckForPlayer()
    {
        if (playerDetected || isTeleporting || isAttacking || isPreparingTakeoff)
            return;
            
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, currentDetectionRadius, playerLayer);
        
        foreach (var collider in colliders)
        {
            AntPlayerController player = collider.GetComponent<AntPlayerController>();
            if (player != null && !IsPlayerHidden(player))
            {
                detectedPlayer = player;
                detectedAntEntity = player.Ant;
                playerDetected = true;
                isTeleporting = true;
                
                // Stops the patrol leg and its rotate/move children mid-step; those coroutines
                // never reach their own flag resets, so isMoving and isWaiting are cleared here,
                // otherwise patrol could not restart later.
                StopAllCoroutines();
                isMoving = false;
                isWaiting = false;
                
                StartCoroutine(TeleportToPlayerRoutine());
                break;
            }
        }
    }
    
    /// <summary>
    /// Looks for AntConditions on the player's object, then on its parents, then on its children;
    /// if no component is found, the player counts as not hidden.
    /// </summary>
    bool IsPlayerHidden(AntPlayerController player)
    {
        if (player == null) return false;
        
        // Получаем AntConditions игрока
        AntConditions conditions = player.GetComponent<AntConditions>();
        
        if (conditions == null)
        {
            conditions = player.GetComponentInParent<AntConditions>();
        }
        
        if (conditions == null)
        {
            conditions = player.GetComponentInChildren<AntConditions>();
        }
        
        return conditions != null && conditions.ishide;
    }
    
    IEnumerator TeleportToPlayerRoutine()
    {
        yield return new WaitForSeconds(teleportDelay);
        
        if (detectedPlayer != null && detectedAntEntity != null)
        {
            if (IsPlayerHidden(detectedPlayer))
            {
                playerDetected = false;
                isTeleporting = false;
                detectedAntEntity = null;
                ResetToPatrol();
                yield break;
            }
            
          
            transform.position = detectedPlayer.transform.position;
            
            // E.g. a radius of 8 becomes 5.6; it never goes below minDetectionRadius, which is 2
            // by default.
            currentDetectionRadius = Mathf.Max(minDetectionRadius, currentDetectionRadius * 0.7f);
            
            isTeleporting = false;
            isAttacking = true;
            attackTimer = attackTimerDuration;
        }
        else
        {
            playerDetected = false;
            isTeleporting = false;
            detectedAntEntity = null;
            ResetToPatrol();
        }
    }
    
   
    void HandleAttackPhase()
    {
        if (detectedPlayer == null || detectedAntEntity == null)
        {
            ResetToPatrol();
            return;
        }
        
      
        if (IsPlayerHidden(detectedPlayer))
        {
            ResetToPatrol();
            return;
        }
        
        // Counts down in frame time; the player's distance is not checked during this phase, so
        // moving away does not stop the countdown.
        attackTimer -= Time.deltaTime;
        
        if (attackTimer <= 0f)
        {
            if (detectedAntEntity != null)
            {
                detectedAntEntity.Deat();
            }
            
            isAttacking = false;
            // Switches to waiting near the spot; HandleTakeoffPhase then chooses between another
            // attack and leaving.
            isPreparingTakeoff = true;
            takeoffTimer = takeoffDelay;
        }
    }
    
    
    void HandleTakeoffPhase()
    {
        if (detectedPlayer == null || detectedAntEntity == null)
        {
            TakeOff();
            return;
        }
        
        if (IsPlayerHidden(detectedPlayer))
        {
            TakeOff();
            return;
        }
        
     
        float distance = Vector2.Distance(transform.position, detectedPlayer.transform.position);
        // If the player is within smallRadius of the bird (1 by default), the bird attacks again
        // with a fresh timer, so a player who stays close gets Deat called every
        // attackTimerDuration.
        if (distance <= smallRadius)
        {
          
            isPreparingTakeoff = false;
            isAttacking = true;
            attackTimer = attackTimerDuration;
            takeoffTimer = takeoffDelay;
            return;
        }
        
        // Counts only frames spent outside smallRadius; e.g. with a 2 s delay, 1.5 s away and then
        // a return restarts the attack, while a full 2 s away triggers takeoff.
        takeoffTimer -= Time.deltaTime;
        
        if (takeoffTimer <= 0f)
        {
            TakeOff();
        }
    }
    
    /// <summary>
    /// Ends the hunt: it clears the alarm state and the targets, returns the bird to
    /// originalPosition, restores the radius and resumes patrol if no leg is running.
    /// </summary>
    void TakeOff()
    {
        playerDetected = false;
        isAttacking = false;
        isPreparingTakeoff = false;
        detectedPlayer = null;
        detectedAntEntity = null;
        
        transform.position = originalPosition;
        
        currentDetectionRadius = initialDetectionRadius;
        
        if (!isMoving && !isWaiting && points != null && points.Count > 0)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    /// <summary>
    /// Same as TakeOff plus clearing isTeleporting, so it can also abort a hunt during the teleport
    /// phase.
    /// </summary>
    void ResetToPatrol()
    {
        playerDetected = false;
        isTeleporting = false;
        isAttacking = false;
        isPreparingTakeoff = false;
        detectedPlayer = null;
        detectedAntEntity = null;
        
        transform.position = originalPosition;
        
        currentDetectionRadius = initialDetectionRadius;
        
        if (!isMoving && !isWaiting && points != null && points.Count > 0)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    /// <summary>
    /// One patrol leg: turn, move, pause, advance the index, then start the next leg as a fresh
    /// coroutine; any alarm flag ends this chain.
    /// </summary>
    IEnumerator PatrolRoutine()
    {
        if (points == null || points.Count == 0 || playerDetected || isTeleporting || isAttacking || isPreparingTakeoff)
            yield break;
        
        // Catches an index that is out of range, e.g. when the back-and-forth mode sets 1 with a
        // single point, or when the list has shrunk.
        if (currentPointIndex >= points.Count)
        {
            currentPointIndex = 0;
        }
        
        Vector2 targetPoint = points[currentPointIndex];
        
        isMoving = true;
        yield return StartCoroutine(RotateToPoint(targetPoint));
        yield return StartCoroutine(MoveToPoint(targetPoint));
        
        isMoving = false;
        isWaiting = true;
        yield return new WaitForSeconds(pointDuration);
        isWaiting = false;
        
        UpdateNextPointIndex();
        
        if (!playerDetected && !isTeleporting && !isAttacking && !isPreparingTakeoff)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    void UpdateNextPointIndex()
    {
        if (cyclicPatrol)
        {
            currentPointIndex++;
            if (currentPointIndex >= points.Count)
            {
                currentPointIndex = 0;
            }
        }
        else
        {
            if (movingForward)
            {
                currentPointIndex++;
                if (currentPointIndex >= points.Count)
                {
                    // Turns around at the end: with three points, index 3 becomes 1; Max keeps the
                    // index at 0 when there is a single point.
                    currentPointIndex = Mathf.Max(0, points.Count - 2);
                    movingForward = false;
                }
            }
            else
            {
                currentPointIndex--;
                if (currentPointIndex < 0)
                {
                    currentPointIndex = 1;
                    movingForward = true;
                }
            }
        }
    }
    
    IEnumerator RotateToPoint(Vector2 target)
    {
        Vector2 dir = (target - (Vector2)transform.position).normalized;
        float targetAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        
        // Stops within 0.5° of the target angle or as soon as any alarm flag is set.
        while (!playerDetected && !isTeleporting && !isAttacking && !isPreparingTakeoff && Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle)) > 0.5f)
        {
            float angle = Mathf.MoveTowardsAngle(transform.eulerAngles.z, targetAngle, rotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, 0, angle);
            yield return null;
        }
    }
    
    IEnumerator MoveToPoint(Vector2 target)
    {
        while (!playerDetected && !isTeleporting && !isAttacking && !isPreparingTakeoff && Vector2.Distance(transform.position, target) > 0.1f)
        {
            if (playerDetected || isTeleporting || isAttacking || isPreparingTakeoff)
                yield break;
                
            transform.position = Vector2.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);
            yield return null;
        }
    }
    
    /// <summary>
    /// Selected-object gizmos: a yellow initial radius; in play mode, a red current radius and a
    /// magenta smallRadius; cyan points, with the current target drawn larger in red; a blue closed
    /// loop or a green open path; and a red line to the target while patrolling.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, initialDetectionRadius);
        
        if (Application.isPlaying)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, currentDetectionRadius);
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(transform.position, smallRadius);
        }
        
        if (points != null && points.Count > 0)
        {
            Gizmos.color = Color.cyan;
            for (int i = 0; i < points.Count; i++)
            {
                if (Application.isPlaying && i == currentPointIndex)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(points[i], 0.25f);
                    Gizmos.color = Color.cyan;
                }
                else
                {
                    Gizmos.DrawSphere(points[i], 0.2f);
                }
            }
            
            Gizmos.color = cyclicPatrol ? Color.blue : Color.green;
            for (int i = 0; i < points.Count; i++)
            {
                if (cyclicPatrol)
                {
                    int nextIndex = (i + 1) % points.Count;
                    Gizmos.DrawLine(points[i], points[nextIndex]);
                }
                else
                {
                    if (i < points.Count - 1)
                        Gizmos.DrawLine(points[i], points[i + 1]);
                }
            }
            
            if (Application.isPlaying && points.Count > 0 && !playerDetected && !isTeleporting && !isAttacking && !isPreparingTakeoff)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(transform.position, points[currentPointIndex]);
            }
        }
    }
}
