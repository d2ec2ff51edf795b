/*
 * Stretches this object between two linked transforms every frame: it sits at their midpoint,
 * scales along x by their distance over a base length of 44 and turns to the angle from the first
 * to the second. Nothing changes until both links are set, and only local positions are used.
 */
using System;
using UnityEngine;

public class LinkObject : MonoBehaviour
{
    public Transform _obj1;
    public Transform _obj2;

    private Transform _transform;

    private void Awake()
    {
        _transform = this.transform;
    }

    public void SetLink(Transform obj1, Transform obj2)
    {
        this._obj1 = obj1;
        this._obj2 = obj2;
    }

    private void Update()
    {
        if (this._obj1 != null && this._obj2 != null)
        {
            this._transform.localPosition = new Vector3((this._obj1.localPosition.x + this._obj2.localPosition.x) / 2f, (this._obj1.localPosition.y + this._obj2.localPosition.y) / 2f, this._transform.localPosition.z);
            // E.g. obj1 at (0,0) and obj2 at (88,0) give midpoint (44,0), distance 88, x scale 2
            // and rotation 0.
            float distance = (float)Math.Sqrt((double)((this._obj1.localPosition.x - this._obj2.localPosition.x) * (this._obj1.localPosition.x - this._obj2.localPosition.x) + (this._obj1.localPosition.y - this._obj2.localPosition.y) * (this._obj1.localPosition.y - this._obj2.localPosition.y)));
            float baseLength = 44f;
            this._transform.localScale = new Vector3(distance / baseLength, this._transform.localScale.y, this.transform.localScale.z);
            // 57.29578 converts the atan2 result from radians to degrees.
            this._transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 57.29578f * Mathf.Atan2(this._obj2.localPosition.y - this._obj1.localPosition.y, this._obj2.localPosition.x - this._obj1.localPosition.x)));
        }
    }
}
