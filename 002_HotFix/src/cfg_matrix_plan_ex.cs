/// <summary>
/// Data row pairing an id with a reward string and particle_num.
/// </summary>
public class cfg_matrix_plan_ex
{
		public int id { get; set; }
	public string reward { get; set; }
	public int particle_num { get; set; }
}
