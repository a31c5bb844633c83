/// <summary>
/// Stateless singleton mark, and each Mark call registers a fresh instance over the previous one.
/// </summary>
public class M_BuildingTeam : SingletonMark<M_BuildingTeam>
{
    private M_BuildingTeam()
    {
    }

    public static M_BuildingTeam Mark()
    {
        M_BuildingTeam mark = new M_BuildingTeam();
        AddMark(mark);
        return mark;
    }
}
