/*
 * Holds a damage value on a spawned object, and Finish, the animation callback, destroys that
 * object.
 */
using UnityEngine;

public class DamageUnit: MonoBehaviour {

    public int value; //데미지

    #region UnityEngine
    public void Awake()
    {

    }
    
    public void Update()
    {
    }
    #endregion
	
    #region 네이밍이 Action이면 애니메이션 콜백 함수임
    //애니메이션 콜백함수 - 미리 등록해 두자
    public void Finish()
    {
        Destroy(gameObject);
    }
    #endregion
}
