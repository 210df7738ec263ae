/// <summary>
/// Ids of the tutorial steps in the tutorials table, for callers that show a step by name.
/// </summary>
public static class TutorialID
{
    // Mineral box step: a mineral goes to the mortar, not straight into the cauldron (TutorialInfo 9025).
    public const int CauldronPourMineral = 9025;
}
