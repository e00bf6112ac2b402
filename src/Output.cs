/*
 * Turns an output marker at Start so that its local up axis points at Target; Atan2 gives the
 * angle for the x axis, hence the minus 90.
 */
using UnityEngine;

public class Output : MonoBehaviour
{
    public Transform Target;
    void Start()
    {
        Vector3 myPos = transform.position;
        Vector3 targetPos = Target.transform.position;

        Vector3 dif = targetPos - myPos;
        float angle = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle - 90);
    }

    void Update()
    {
        // any code in here would repeat every frame
    }
}
