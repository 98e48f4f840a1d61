/// <summary>
/// Mission kinds: three perfect-count measures and the number of fever entries.
/// </summary>
public enum MissionsType
{
    TotalPerfects,
    ConsecInitialPerfects,
    MaxConsecPerfectCount,
    TimesEnteredFever
}
