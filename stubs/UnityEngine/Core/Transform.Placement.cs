// Stand-in for Unity's Transform (part used by the game scene): setting position and rotation at
// once and looking at a target with a given up direction.
namespace UnityEngine
{
    public partial class Transform
    {
        public void SetPositionAndRotation(Vector3 newPosition, Quaternion newRotation)
        {
            position = newPosition;
            rotation = newRotation;
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            Vector3 dir = target.position - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }
    }
}
