/*
 * Each physics step, moves this marker to the cell one column to the right of the shooter's aim
 * cell, in the cube root's local space.
 */
using UnityEngine;

public class IndicatorCtrl : MonoBehaviour {

    public GameObject shooter;

    private ShooterCtrl _shooterCtrl;

    private GameObject _cubeRoot;
    private CubeRootCtrl _cubeRootCtrl;

    void Start() {
        _shooterCtrl = this.shooter.GetComponent<ShooterCtrl>();

        // The parent must carry CubeRootCtrl, because positions come from its grid.
        _cubeRoot = this.transform.parent.gameObject;
        _cubeRootCtrl = _cubeRoot.GetComponent<CubeRootCtrl>();
    }

    void FixedUpdate() {
        GlobalConstants.Coord coordX = _shooterCtrl.shootCoord;
        // Coord is a struct, so this increment changes only the local copy, not the shooter's
        // coordinate.
        ++coordX.x;

        Vector3 localPos = _cubeRootCtrl.GetLocalPos(coordX);
        this.transform.localPosition = localPos;
    }
}
