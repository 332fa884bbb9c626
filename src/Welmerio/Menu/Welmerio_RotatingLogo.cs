/*
 * Spins the attached RectTransform around its Z axis at 130 degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

namespace Welmerio.Menu
{
    public class Welmerio_RotatingLogo : MonoBehaviour
    {
        private RectTransform Rotating;

        private void Start()
        {
            Rotating = gameObject.GetComponent<RectTransform>();
        }

        private void Update()
        {
            Rotating.Rotate(0.0f, 0.0f, 130.0f * Time.deltaTime);
        }
    }
}
