/// <summary>
/// FormationMosquito: RANDOM_UNIT spawns at a UnitStartPos, FORMATION_UNIT at a FormationBirthPos.
/// MoveController: RAMDOM wanders between random points, BOTTOM_OR_TOP crosses the screen vertically.
/// </summary>
public enum EAppearMode
{
    RANDOM_UNIT,
    FORMATION_UNIT,
    RAMDOM,
    BOTTOM_OR_TOP,
}
