/*
 * Adds Renderer.IsVisibleFrom, which tests the renderer's world bounding box against the camera's
 * frustum planes.
 */
using UnityEngine;
 
public static class RendererExtensions {
    // Extension for Renderer
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera) {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
}
