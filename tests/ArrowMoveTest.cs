using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ArrowMoveTest
{
    [Fact]
    public void Job22_ArrowBobsThirtyUnitsDownAndBackAtThirtyPerSecond()
    {
        Engine.Reset();
        var arrow = new GameObject("arrow");
        arrow.transform.localPosition = new Vector3(0, 100, 0);
        arrow.AddComponent<ArrowMove>();
        Engine.Run(0.5f);
        Assert.Equal(85f, arrow.transform.localPosition.y, 3);
        float lowest = 100, highest = 0;
        for (int i = 0; i < 200; i++)
        {
            Engine.RunFrame();
            lowest = Mathf.Min(lowest, arrow.transform.localPosition.y);
            highest = Mathf.Max(highest, arrow.transform.localPosition.y);
        }
        Assert.Equal(70f, lowest, 3);
        Assert.Equal(100f, highest, 3);
        Assert.Empty(Engine.errors);
    }
}
