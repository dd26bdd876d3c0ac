using UnityEngine;

/// <summary>
/// Grid root: converts a grid coordinate (row x, column y) to a local position under this object.
/// </summary>
public class CubeRootCtrl : MonoBehaviour {

	public float cubeOffsetLocal;

	// Columns run along +x and rows run down along -y, with row 0 on the base line.
	public Vector3 GetLocalPos(GlobalConstants.Coord g_coord){
		return new Vector3(g_coord.y * cubeOffsetLocal, -g_coord.x * cubeOffsetLocal, 0);
	}
}
