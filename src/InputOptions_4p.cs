/// <summary>
/// The 39 actions of a four-player agent, one per name that RequestInputHandler can offer. Each
/// name carries a leading "_" so it can start with a digit.
/// </summary>
public enum InputOptions_4p {
    _dice, _sredmushroom, _sbluemushroom, _sfireflower, _sstar, _sblooper, _sreturn,
    _0redmushroom, _0bluemushroom, _0fireflower, _0star, _0blooper, _0coin,
    _1redmushroom, _1bluemushroom, _1fireflower, _1star, _1blooper, _1coin,
    _2redmushroom, _2bluemushroom, _2fireflower, _2star, _2blooper, _2coin,
    _3redmushroom, _3bluemushroom, _3fireflower, _3star, _3blooper, _3coin,
    _0piece_position, _1piece_position, _2piece_position, _3piece_position,
    _BoardArrow1, _BoardArrow2, _MushOption, _CoinOption
}
