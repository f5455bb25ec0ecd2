using UnityEngine;

/// <summary>
/// Marks one ant at a time as hidden while every enabled collider of that ant lies inside this
/// collider's bounds.
/// </summary>
public class Mushroom : MonoBehaviour
{
    [Header("Настройки гриба")]
    public Collider2D mushroomCollider;
    [Header("Настройки проверки")]
    public float checkInterval = 0.2f;
    
    private AntPlayerController hiddenPlayer = null;
    private AntConditions playerConditions = null;
    private float checkTimer = 0f;
    
    void Start()
    {
        // Если коллайдер не задан, ищем автоматически
        if (mushroomCollider == null)
        {
            mushroomCollider = GetComponent<Collider2D>();
        }
    }
    
    void Update()
    {
        // The costly scene-wide search runs every checkInterval seconds, but the ant already
        // hidden is re-checked every frame so it unhides at once.
        checkTimer += Time.deltaTime;
        
        // Проверяем игрока с заданным интервалом
        if (checkTimer >= checkInterval)
        {
            checkTimer = 0f;
            CheckForPlayers();
        }
        
        // Если игрок спрятан, проверяем, не вышел ли он
        if (hiddenPlayer != null && playerConditions != null)
        {
            if (!IsPlayerFullyInside(hiddenPlayer))
            {
                UnhidePlayer();
            }
            else
            {
                // Убеждаемся, что ishide остается true
                if (!playerConditions.ishide)
                {
                    // ishide is forced back on each frame in case other code clears it while the
                    // ant is still inside.
                    playerConditions.ishide = true;
                }
            }
        }
    }
    
    void CheckForPlayers()
    {
        // FindObjectsOfType scans the whole scene, which is why this runs on the interval instead
        // of every frame.
        AntPlayerController[] players = FindObjectsOfType<AntPlayerController>();
        foreach (AntPlayerController player in players)
        {
            if (player == null || player == hiddenPlayer) continue;
            
            if (IsPlayerFullyInside(player))
            {
                AntConditions conditions = GetPlayerConditions(player);
                // An ant that is already hidden, for example by another mushroom, is not claimed.
                // While one ant is remembered, no other is claimed.
                if (conditions != null && !conditions.ishide && hiddenPlayer == null)
                {
                    HidePlayer(player, conditions);
                }
            }
        }
    }
    
    void HidePlayer(AntPlayerController player, AntConditions conditions)
    {
        // Активируем скрытность
        conditions.ishide = true;
        
        // Запоминаем игрока
        hiddenPlayer = player;
        playerConditions = conditions;
    }
    
    void UnhidePlayer()
    {
        // Убираем скрытность
        if (playerConditions != null && hiddenPlayer != null)
        {
            playerConditions.ishide = false;
        }
        
        // Сбрасываем
        hiddenPlayer = null;
        playerConditions = null;
    }
    
    // Проверяем, находится ли персонаж ВЕСЬ внутри гриба (все его коллайдеры)
    bool IsPlayerFullyInside(AntPlayerController player)
    {
        // The test uses axis-aligned bounds, so for a rotated or round collider it is looser than
        // the real shape.
        if (player == null || mushroomCollider == null) return false;
        
        // Получаем все коллайдеры игрока
        Collider2D[] playerColliders = player.GetComponents<Collider2D>();
        if (playerColliders.Length == 0) return false;
        
        Bounds mushroomBounds = mushroomCollider.bounds;
        
        // Проверяем что падает в пределы гриба
        foreach (Collider2D playerCol in playerColliders)
        {
            if (playerCol == null || !playerCol.enabled) continue;
            
            Bounds playerBounds = playerCol.bounds;
            // Checking min and max is enough, because a box contains both corners only when it
            // contains the whole box.
            if (!mushroomBounds.Contains(playerBounds.min) || !mushroomBounds.Contains(playerBounds.max))
            {
                return false; // Хотя бы один коллайдер не полностью внутри
            }
        }
        
        return true; // Все коллайдеры полностью внутри
    }
    
    AntConditions GetPlayerConditions(AntPlayerController player)
    {
        if (player == null) return null;
        
        // The search looks on the ant itself first, then on its parents, then on its children.
        AntConditions conditions = player.GetComponent<AntConditions>();
        if (conditions == null)
            conditions = player.GetComponentInParent<AntConditions>();
        if (conditions == null)
            conditions = player.GetComponentInChildren<AntConditions>();
        
        return conditions;
    }
}
