/// <summary>
/// Holds the saved menu choices between scenes. It stays null until the menu loads the save, so a
/// game started without the menu reads null here and falls back to training.
/// </summary>
public static class DataContainer {
    public static Data data;
}
