/// <summary>
/// Enumerations used by client code; explicit numbers fix each member's value even if members are
/// reordered.
/// </summary>
public enum DamageType {
    Piercing=0,Normal=1,Magic=2,Siege=3,Chaos=4
}

public enum ArmorType {
    Unarmored=0,Light=1,Medium=2,Heavy=3,Fortified=4,Hero=5, Invulnerable=6
}
/// <summary>
/// None is 0, so it is the default value of a Swipe.
/// </summary>
public enum Swipe {
    None, Up, Down, Left, Right,
}

public enum OpCodes {
    chatMessage=1
}

public enum ChatRTDataKeys {
    messageToPlayer=1,messageSendTime=2
}
