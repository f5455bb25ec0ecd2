/*
 * Drives a 2D enemy that patrols a list of world points: it turns toward each point, moves to it,
 * pauses, then picks the next index either in a loop or back and forth. Every frame Update scans a
 * circle for an AntPlayerController. Once one is found, all coroutines stop and a countdown runs;
 * when it ends, the frog turns to face the player, calls Deat on its AntEntity and resumes
 * patrolling. The flags isMoving, isWaiting and playerDetected keep Update from starting a second
 * PatrolRoutine while one is running. While isPoisoned is set, every frame stops all activity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Frog : MonoBehaviour
{
    [Header("Настройки движения")]
    public float moveSpeed = 3f;
    public float rotationSpeed = 180f;
    public float pointDuration = 1f;
    
    [Header("Состояние")]
    public bool isPoisoned = false;
    
    [Header("Точки патрулирования")]
    public List<Vector2> points = new List<Vector2>();
    public bool cyclicPatrol = true;
    
    [Header("Поиск игрока")]
    public float detectionRadius = 5f;
    public float waitAfterDetection = 2f;
    /// <summary>
    /// The value -1 sets every bit, so by default colliders on all layers are scanned.
    /// </summary>
    public LayerMask playerLayer = -1;
    
    /// <summary>
    /// Index into points of the current target; PatrolRoutine wraps it to 0 if the list has shrunk
    /// below it.
    /// </summary>
    private int currentPointIndex = 0;
    /// <summary>
    /// Only used when cyclicPatrol is false, to tell which way the back-and-forth walk is heading.
    /// </summary>
    private bool movingForward = true;
    private bool isWaiting = false;
    private bool isMoving = false;
    private bool playerDetected = false;
    private float detectionTimer = 0f;
    private AntPlayerController detectedPlayer;
    private AntEntity detectedAntEntity;
    
    void Start()
    {
        if (points != null && points.Count > 0 && !isPoisoned)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    void Update()
    {
        // StopAllCoroutines also cancels a running TurnAndKillPlayer, so a poisoned frog never
        // finishes a kill.
        if (isPoisoned)
        {
            // Если лягушка отравлена, останавливаем все
            StopAllCoroutines();
            isMoving = false;
            isWaiting = false;
            playerDetected = false;
            return;
        }
        
        // Проверяем наличие игрока рядом
        CheckForPlayer();
        
        // Если игрок обнаружен и таймер активен
        if (playerDetected && detectionTimer > 0)
        {
            detectionTimer -= Time.deltaTime;
            
            // Когда таймер закончился, убиваем игрока
            if (detectionTimer <= 0)
            {
                // This runs only once, because on later frames detectionTimer is no longer above
                // zero. playerDetected stays true, which blocks CheckForPlayer and patrolling
                // until TurnAndKillPlayer clears it.
                StartCoroutine(TurnAndKillPlayer());
            }
            return;
        }
        
        // Если нет точек или лягушка отравлена - выходим
        if (points == null || points.Count == 0 || isPoisoned)
            return;
            
        // Патрулируем если не движемся, не ждем и игрок не обнаружен
        if (!isMoving && !isWaiting && !isPoisoned && !playerDetected)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    void CheckForPlayer()
    {
        // Не ищем игрока, если он уже найден или лягушка отравлена
        if (playerDetected || isPoisoned)
            return;
            
        // Ищем объекты в радиусе на слое игрока
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, detectionRadius, playerLayer);
        
        // The first collider carrying an AntPlayerController wins; any others in the circle are
        // ignored.
        foreach (Collider2D hit in hits)
        {
            AntPlayerController player = hit.GetComponent<AntPlayerController>();
            if (player != null)
            {
                detectedPlayer = player;
                detectedAntEntity = player.Ant;
                playerDetected = true;
                // Kept above zero so that a zero wait still starts the countdown and the kill.
                detectionTimer = Mathf.Max(waitAfterDetection, Mathf.Epsilon);
                
                // Останавливаем движение лягушки
                StopAllCoroutines();
                // currentPointIndex is not advanced when patrol is stopped here, so patrolling
                // later resumes toward the same point.
                isMoving = false;
                isWaiting = false;
                
                Debug.Log($"Обнаружен игрок! Ожидание {waitAfterDetection} секунд...");
                break;
            }
        }
    }
    
    /// <summary>
    /// If either stored reference has been destroyed during the wait, the kill is skipped, but the
    /// state is still reset and patrolling resumes.
    /// </summary>
    IEnumerator TurnAndKillPlayer()
    {
        // Проверяем, что объекты все еще существуют
        if (detectedPlayer != null && detectedAntEntity != null)
        {
            // Поворачиваемся к игроку
            yield return StartCoroutine(RotateToPlayer());
            
            // Убиваем игрока
            detectedAntEntity.Deat();
        }
        
        // Сбрасываем состояние
        playerDetected = false;
        // Clearing the references lets the next detection store a fresh player.
        detectedPlayer = null;
        detectedAntEntity = null;
        
        // Возвращаемся к патрулированию
        if (!isMoving && !isWaiting && points != null && points.Count > 0)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    IEnumerator RotateToPlayer()
    {
        if (detectedPlayer == null) 
            yield break;
            
        // The direction is captured once, so a player who moves during the turn is faced where
        // they stood when the turn began.
        Vector2 directionToPlayer = detectedPlayer.transform.position - transform.position;
        // Atan2 gives the angle of the frog's local right axis. For example, a direction of (0, 1)
        // gives 90 degrees.
        float targetAngle = Mathf.Atan2(directionToPlayer.y, directionToPlayer.x) * Mathf.Rad2Deg;
        
        // DeltaAngle handles wrap-around. For example, from 350 to 10 degrees it gives 20, so the
        // frog turns through 0 rather than 340 degrees back. The loop stops within 0.5 degrees.
        while (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle)) > 0.5f)
        {
            // Each step is capped at rotationSpeed times the frame time. At 180 degrees per second
            // and 60 fps, that is 3 degrees per frame, and MoveTowardsAngle never overshoots the
            // target.
            float newAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.z, targetAngle, rotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, 0, newAngle);
            yield return null;
        }
    }
    
    /// <summary>
    /// Covers one leg of the patrol: turn, move, wait, choose the next index. It then starts a new
    /// instance of itself rather than looping.
    /// </summary>
    IEnumerator PatrolRoutine()
    {
        if (points == null || points.Count == 0 || isPoisoned || playerDetected)
            yield break;
        
        // Проверяем корректность индекса
        if (currentPointIndex >= points.Count)
            currentPointIndex = 0;
        
        Vector2 targetPoint = points[currentPointIndex];
        
        // Поворачиваемся к целевой точке
        isMoving = true;
        yield return StartCoroutine(RotateToPoint(targetPoint));
        
        // Перемещаемся к точке
        yield return StartCoroutine(MoveToPoint(targetPoint));
        
        // Останавливаемся на точке
        isMoving = false;
        isWaiting = true;
        
        // Ждем указанное время
        yield return new WaitForSeconds(pointDuration);
        
        isWaiting = false;
        
        // Определяем следующую точку
        UpdateNextPointIndex();
        
        // Продолжаем патрулирование (если не отравлен и игрок не обнаружен)
        if (!isPoisoned && !playerDetected)
        {
            StartCoroutine(PatrolRoutine());
        }
    }
    
    /// <summary>
    /// In back-and-forth mode with 4 points, the visit order is 0,1,2,3,2,1,0,1, so neither end is
    /// visited twice in a row.
    /// </summary>
    void UpdateNextPointIndex()
    {
        if (cyclicPatrol)
        {
            // Циклическое патрулирование
            currentPointIndex++;
            if (currentPointIndex >= points.Count)
                currentPointIndex = 0;
        }
        else
        {
            // Линейное патрулирование туда-сюда
            if (movingForward)
            {
                currentPointIndex++;
                if (currentPointIndex >= points.Count)
                {
                    // The second-to-last point comes next after the last one. With a single point
                    // this gives 0, and the backward branch later sets 1, which PatrolRoutine
                    // wraps back to 0.
                    currentPointIndex = Mathf.Max(0, points.Count - 2);
                    movingForward = false;
                }
            }
            else
            {
                currentPointIndex--;
                if (currentPointIndex < 0)
                {
                    // Index 1 follows index 0 for the same reason, so the first point is not
                    // repeated.
                    currentPointIndex = 1;
                    movingForward = true;
                }
            }
        }
    }
    
    IEnumerator RotateToPoint(Vector2 target)
    {
        Vector2 direction = target - (Vector2)transform.position;
        float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        
        // Detection or poisoning ends the turn early, so PatrolRoutine can go on to its own
        // checks.
        while (!isPoisoned && !playerDetected && Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle)) > 0.5f)
        {
            float newAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.z, targetAngle, rotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, 0, newAngle);
            yield return null;
        }
    }
    
    IEnumerator MoveToPoint(Vector2 target)
    {
        while (!isPoisoned && !playerDetected && Vector2.Distance(transform.position, target) > 0.1f)
        {
            if (playerDetected)
                yield break;
                
            // MoveTowards never overshoots, and each step is at most moveSpeed times the frame
            // time; for example, 3 units per second at 60 fps is 0.05 units per frame. Assigning
            // the Vector2 result to position sets z to 0.
            transform.position = Vector2.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);
            yield return null;
        }
    }
    
    // Визуализация в редакторе
    void OnDrawGizmosSelected()
    {
        // Радиус обнаружения игрока
        Gizmos.color = Color.yellow;
        // The wire circle has the same radius as the OverlapCircleAll scan.
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
        
        if (points != null && points.Count > 0)
        {
            // Отрисовка точек
            Gizmos.color = Color.cyan;
            for (int i = 0; i < points.Count; i++)
            {
                // In play mode, the current target is drawn slightly larger and in red.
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
            
            // Линии между точками
            Gizmos.color = cyclicPatrol ? Color.blue : Color.green;
            for (int i = 0; i < points.Count; i++)
            {
                if (cyclicPatrol)
                {
                    // The modulo joins the last point back to the first, matching the cyclic
                    // order.
                    int nextIndex = (i + 1) % points.Count;
                    Gizmos.DrawLine(points[i], points[nextIndex]);
                }
                else if (i < points.Count - 1)
                {
                    Gizmos.DrawLine(points[i], points[i + 1]);
                }
            }
            
            // Стрелки для линейного режима
            if (!cyclicPatrol && points.Count > 1)
            {
                Gizmos.color = Color.magenta;
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Vector2 midPoint = (points[i] + points[i + 1]) / 2f;
                    Vector2 direction = (points[i + 1] - points[i]).normalized;
                    
                    Gizmos.DrawLine(midPoint, midPoint + direction * 0.5f);
                    // Each arrowhead tip sits 0.5 units past the segment midpoint. Its two barbs
                    // run back to 0.3 units and 0.2 units to either side, showing only the forward
                    // direction.
                    Gizmos.DrawLine(midPoint + direction * 0.5f, 
                                   midPoint + direction * 0.3f + Vector2.Perpendicular(direction) * 0.2f);
                    Gizmos.DrawLine(midPoint + direction * 0.5f, 
                                   midPoint + direction * 0.3f - Vector2.Perpendicular(direction) * 0.2f);
                }
            }
            
            // Текущая точка в Play Mode
            if (Application.isPlaying && points.Count > 0)
            {
                Gizmos.color = Color.red;
                // Draws a line from the frog to the point it is currently heading for.
                Gizmos.DrawLine(transform.position, points[currentPointIndex]);
            }
        }
    }
}
