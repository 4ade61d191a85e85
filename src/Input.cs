/// <summary>
/// The kinds of input a player can be asked for. Agents observe the value as a number, so the
/// order matters.
/// </summary>
public enum Input {
    TurnStart,
    TurnStartNoShop,
    StarShortcutOption,
    ShopStart,
    ChoosePlayerForBlooper,
    ChoosePlayerSwitchWithOpponent,
    ChoosePlayerGoBack4Spaces,
    ChooseNearestPlayer,
    StealCoin,
    ChooseNearestColor,
    StealPowerup,
    UseAPowerup,
    Choose4CoinsOrBlueMushroom,
    ColorCardOption
}
