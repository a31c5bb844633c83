/// <summary>
/// Integer codes for the planet contend feature. The first set holds fleet commands: the
/// stellar-planet click handler sends DEFEND for its own league's focus planet and ATTACK
/// otherwise. The second set holds fleet status values.
/// </summary>
public class ContendFleetCommand
{
    public const int ATTACK = 1;
    public const int DEFEND = 2;
    public const int SUPPLY = 3;
    public const int BACK = 4;
}

public class ContendFleetStatus
{
    public const int FREE = 0;              //空闲
    public const int SAILING = 1;           //航行中
    public const int DEFEAT = 2;            //战败
    public const int DEFENCE = 3;           //驻扎
    public const int BACK = 4;              //补给
    public const int ATTACK = 5;              //撤退
}
