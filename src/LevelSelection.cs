/// <summary>
/// The level chosen in the menu, kept for the level scene.
/// </summary>
public class LevelSelection
{
    public static int selectedLvlIdx;
}
