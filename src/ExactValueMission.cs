/// <summary>
/// Completes only when CurrentValue equals Target exactly, neither above nor below.
/// </summary>
public class ExactValueMission : BaseMission
{
    public override bool CompletionCheck()
    {
        return CurrentValue == Target;
    }
}
