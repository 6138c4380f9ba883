// Stand-in for the ETCInput joystick package: axes are values the host sets; unknown axes read 0.
using System.Collections.Generic;

public static class ETCInput
{
    static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    public static float GetAxis(string axisName)
    {
        return axisName != null && axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public static void SetAxis(string axisName, float value)
    {
        if (axisName != null) axes[axisName] = value;
    }
}
