/// <summary>
/// One behavior that AntAI can choose: the highest positive Priority is begun, and Break asks AntAI
/// to choose again.
/// </summary>
public interface IAntBehavior
{
    int Priority { get; }
    bool IsActive { get; }

    event System.Action Break;

    void Begin();
    void Stop();
    void UpdatePriority();
}
