/*
 * Tests whether a point lies inside the camera's movement volume and clamps points to it, and
 * declares an Init call.
 */
using UnityEngine;

namespace ValroNex.Farm.Camera
{
  public interface CameraMovePath
  {
    void Init();

    bool InsideVolume( Vector3 point );
    Vector3 ClampPoint( Vector3 point );
  }
}
