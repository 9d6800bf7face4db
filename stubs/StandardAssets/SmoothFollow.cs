// Stand-in for Unity's standard camera script SmoothFollow: in LateUpdate the camera moves behind its target,
// turning and rising towards it with the damping it is given, and looks at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        float angle = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, rotationDamping * Time.deltaTime);
        float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);
        Vector3 position = target.position - Quaternion.Euler(0, angle, 0) * Vector3.forward * distance;
        transform.position = new Vector3(position.x, y, position.z);
        transform.LookAt(target);
    }
}
