/// <summary>
/// 科技 tags: TechBuild is the tech center's building type (6); the tech types (ttype) whose
/// description adds the energy cost line only need to differ.
/// </summary>
public enum Tags
{
    TechBuild = 6, //科技中心
    Joylen,
    TaxRecover,
    TaxAttack,
    TaxDefense,
}
