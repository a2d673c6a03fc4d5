/// <summary>
/// Named value sets shared by the scripts; Scenes relies on myBlockType's four members, and casts 0
/// to 9 into FunnyObj to build one object for each of its ten.
/// </summary>
public enum BulletType
{
    defaultBullet,
    PingPong,
    Rotate
}

public enum myBlockType
{
    Normal,
    endPos,
    savePoint,
    IceBlock
}

public enum deadType
{
    normal,
    bulletShot,
    noplane
}

public enum currentFowardRotation
{
    foward,
    left,
    right,
    back
}

public enum FunnyObj
{
    Clouds,
    BIRD_ONBOOK,
    Crocodile,
    PolyBear,
    PolyRotateBear,
    Penguins,
    whale,
    LavaMonster,
    CastleBird,
    Flower
}

public enum TOUCHTYPE
{
    VERTICAL,
    HORIZONTAL
}
