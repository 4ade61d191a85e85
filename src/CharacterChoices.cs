/// <summary>
/// The five characters, whose names Scenes uses for character art.
/// </summary>
public enum CharacterChoices { Mario, Luigi, Peach, Toad, Scat }
