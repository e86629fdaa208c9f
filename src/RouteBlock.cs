using UnityEngine;


/// <summary>
/// Also runs in the editor while routes are laid out.
/// </summary>
[ExecuteInEditMode]
public class RouteBlock : MonoBehaviour {

    public string ShapeName;// 轨道名称
    public bool InverseRoutePoint;//是否反转运行方向
    
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
