/*
 * Tests a vehicle that drives along the scene's road points: summoned home, sent out and back,
 * first appearance, tilt and wiggle. Each test builds a fresh Scene and moves time with Host.Run
 * or Host.Step, and Near accepts positions within 0.1 units. Home summons the vehicle and runs
 * fifteen seconds, which the first test shows is enough to reach road[3], so sends start from the
 * parked state. ReturnTime is -1 at rest and after a finished trip.
 */
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;

public class VehicleTests {
    private static void Near(Vector3 _expected, Vector3 _actual) => Assert.InRange(Vector3.Distance(_expected, _actual), 0f, 0.1f);

    private static Scene Home(Scene _scene) {
        _scene.Start().vehicle.Summon();
        Host.Run(15f);
        return _scene;
    }

    [Fact]
    public void SummonTurnsThenDrivesHomeOnce() {
        Scene s = new Scene().Start();
        int returned = 0;
        s.vehicle.Summon(() => returned++);
        Assert.True(s.vehicle.ReturnTime > Clocks.time);
        Host.Run(1f);
        // One second in, the vehicle is at road[0] mid-turn. Its yaw is 10 to 170 degrees off
        // zero, so it is neither unturned nor reversed.
        Near(s.road[0], s.vehicle.transform.position);
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, s.vehicle.transform.rotation.eulerAngles.y)), 10f, 170f);
        // While driving it is unavailable and its collider is off. Both come back on arrival at
        // road[3], fifteen seconds in all.
        Assert.False(s.vehicle.available || s.vehicle.GetComponent<BoxCollider>().enabled);
        Host.Run(14f);
        Near(s.road[3], s.vehicle.transform.position);
        Assert.True(s.vehicle.available && s.vehicle.GetComponent<BoxCollider>().enabled);
        // The callback ran once and ReturnTime is back to -1.
        Assert.Equal((1, -1L), (returned, s.vehicle.ReturnTime));

        // A vehicle at home is not summoned again.
        s.vehicle.Summon(() => returned++);
        Host.Run(1f);
        Assert.Equal((1, -1L), (returned, s.vehicle.ReturnTime));
    }

    [Fact]
    public void SummonWithSkipPointsStartsFromTheLastNodes() {
        Scene s = new Scene().Start();
        // Skip 1 starts at road[1], and skip 9 stops at road[2], one short of the last point.
        s.vehicle.Summon(null, 1);
        Near(s.road[1], s.vehicle.transform.position);
        s = new Scene().Start();
        s.vehicle.Summon(null, 9);
        Near(s.road[2], s.vehicle.transform.position);

        // No jump back when the vehicle is already nearer the end.
        s = new Scene().Start();
        // Placed at (10, 0, 5) and summoned with skip 2, the vehicle stays put and still reaches
        // road[3] within ten seconds.
        s.vehicle.transform.position = new Vector3(10f, 0f, 5f);
        s.vehicle.Summon(null, 2);
        Near(new Vector3(10f, 0f, 5f), s.vehicle.transform.position);
        Host.Run(10f);
        Near(s.road[3], s.vehicle.transform.position);
    }

    [Fact]
    public void FirstAppearanceTurnsAtOnceAndTheCameraFollowsClose() {
        Scene s = new Scene().Start();
        // First appearance starts at firstRoad[0] already at 90 degrees yaw, and after two seconds
        // the camera keeps ten units off.
        s.vehicle.PlayFirstAppearance();
        Near(s.firstRoad[0], s.vehicle.transform.position);
        Assert.Equal(90f, s.vehicle.transform.rotation.eulerAngles.y, 1);
        Host.Run(2f);
        Assert.Equal(10f, Vector3.Distance(s.gameCamera.transform.position, s.vehicle.transform.position), 2);
        Host.Run(15f);
        Assert.True(s.vehicle.available);
        Near(s.road[3], s.vehicle.transform.position);
    }

    [Fact]
    public void SendDrivesOutAlongThePathReversedAndBackHome() {
        Scene s = new Scene().Start();
        // Sent before it is home, nothing starts: ReturnTime stays -1.
        s.vehicle.Send();
        Assert.Equal(-1, s.vehicle.ReturnTime);
        Home(s);
        int returned = 0;
        s.vehicle.Send(() => returned++);
        // ReturnTime is set 44 seconds ahead. The vehicle is out at road[0] after 12 seconds and
        // home at road[3] after 24, where the handler runs once.
        Assert.Equal(44, s.vehicle.ReturnTime - Clocks.time);
        Host.Run(12f);
        Near(s.road[0], s.vehicle.transform.position);
        Host.Run(12f);
        Near(s.road[3], s.vehicle.transform.position);
        Assert.Equal(1, returned);
        // Summoned back early, the send's one-shot handler goes.
        s.vehicle.Send(() => returned++);
        // Summoning during a send drops the send's handler, so returned stays 1 once the vehicle
        // is back.
        s.vehicle.Summon();
        Host.Run(30f);
        Assert.Equal((1, true), (returned, s.vehicle.available));
    }

    [Fact]
    public void SendTakesTheReverseRoadWhenThereIsOne() {
        Scene s = new Scene();
        // reversePath is set through Host.Set before Home calls Start. x above 15 after six
        // seconds shows that road was taken.
        Host.Set(s.vehicle, "reversePath", s.reverseRoad);
        Home(s).vehicle.Send(null);
        Host.Run(6f);
        Assert.True(s.vehicle.transform.position.x > 15f);
        Host.Run(20f);
        Assert.True(s.vehicle.available);
    }

    [Fact]
    public void TimeInWayCountsFromWhereTheVehicleIsOnEitherWay() {
        Scene s = new Scene().Start();
        // The estimate is ten seconds before the first trip, five when parked, and between five
        // and fifteen midway through a send.
        Assert.Equal(10, s.vehicle.TimeInWay());
        Home(s);
        Assert.Equal(5, s.vehicle.TimeInWay());
        s.vehicle.Send();
        Host.Run(5f);
        Assert.InRange(s.vehicle.TimeInWay(), 5, 15);
    }

    [Fact]
    public void TiltLeansIntoTurnsAndWiggleSwingsThenRests() {
        Scene s = new Scene().Start();
        // A 30 degree yaw jump in one 0.02 s step makes a lean about z. A second later it has
        // fallen below half, but not to zero.
        s.vehicle.ToggleTilt(true);
        s.vehicle.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        Host.Step(0.02f);
        float lean = Mathf.Abs(Mathf.DeltaAngle(0f, s.tiltPivot.localRotation.eulerAngles.z));
        Host.Run(1f);
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, s.tiltPivot.localRotation.eulerAngles.z)), 0.01f, lean / 2f);
        // With tilt off, even a sharp turn leaves the pivot at identity.
        s.vehicle.ToggleTilt(false);
        s.vehicle.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Host.Step(0.02f);
        Assert.Equal(Quaternion.identity, s.tiltPivot.localRotation);

        // Twenty 0.05 s steps cover one second, in which the pivot's y swings to exactly -0.15 and
        // 0.15. A second after Wiggle(false) it rests at 0.
        s.vehicle.Wiggle(true);
        float low = 0f, high = 0f;
        for (int i = 0; i < 20; i++, Host.Step(0.05f)) {
            low = System.Math.Min(low, s.wigglePivot.localPosition.y);
            high = System.Math.Max(high, s.wigglePivot.localPosition.y);
        }
        Assert.Equal((-0.15f, 0.15f), (low, high));
        s.vehicle.Wiggle(false);
        Host.Run(1f);
        Assert.Equal(0f, s.wigglePivot.localPosition.y);
    }
}
