/*
 * Evaluates quadratic and cubic Bezier curves from three or four control points: GetPoint gives
 * the position at parameter t, and GetFirstDerivative gives the tangent there.
 */
using UnityEngine;

/// <summary>
/// Static Class containing the function to get the position using a bezier curve.
/// </summary>
public class Bezier
{
    public static Vector3 GetPoint(Vector3 _p0, Vector3 _p1, Vector3 _p2, float _t)
    {
        // Nested lerps build the curve by De Casteljau's construction, and Vector3.Lerp clamps t
        // to 0..1; for example, t=0.5 gives 0.25*p0 + 0.5*p1 + 0.25*p2.
        return Vector3.Lerp(Vector3.Lerp(_p0, _p1, _t), Vector3.Lerp(_p1, _p2, _t), _t);
    }

    public static Vector3 GetFirstDerivative(Vector3 _p0, Vector3 _p1, Vector3 _p2, float _t)
    {
        return 2f * (1f - _t) * (_p1 - _p0) + 2f * _t * (_p2 - _p1);
    }

    public static Vector3 GetPoint(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3, float _t)
    {
        // Clamping pins t=0 to _p0 and t=1 to _p3.
        _t = Mathf.Clamp01(_t);
        float OneMinusT = 1f - _t;
        return OneMinusT * OneMinusT * OneMinusT * _p0 + 3f * OneMinusT * OneMinusT * _t * _p1 + 3f * OneMinusT * _t * _t * _p2 + _t * _t * _t * _p3;
    }

    public static Vector3 GetFirstDerivative(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3, float _t)
    {
        _t = Mathf.Clamp01(_t);
        float OneMinusT = 1f - _t;
        return 3f * OneMinusT * OneMinusT * (_p1 - _p0) + 6f * OneMinusT * _t * (_p2 - _p1) + 3f * _t * _t * (_p3 - _p2);
    }
}
