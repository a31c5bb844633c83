/*
 * Holds the matrix plan ex rows. GetData returns only the first row and throws when the list is
 * empty.
 */
using System.Collections.Generic;


public class DataMatrixPlanEx {
	public List<cfg_matrix_plan_ex> Data { get; private set; }

	public void Init(List<cfg_matrix_plan_ex> data) {
		this.Data = data;
	}

	public cfg_matrix_plan_ex GetData() {
		return this.Data[0];
	}
}
