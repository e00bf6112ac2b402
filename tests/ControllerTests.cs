/*
 * Checks that the controller turns Keyboard1 input into button and D-pad down and up events.
 */
using System.Collections.Generic;
using Assets;
using Assets.Scripts;
using Assets.Scripts.Types;
using Xunit;

public class ControllerTests : EngineTest
{
    [Fact]
    public void PressesBecomeDownThenUpEventsAndTheDPadCountsPastTheTolerance()
    {
        var controller = Make<XBoxController>("pad");
        controller.SourceOfInput = InputSource.Keyboard1;
        var events = new List<string>();
        controller.XBoxButtonDown.AddListener((c, source, button) => events.Add("down " + button));
        controller.XBoxButtonUp.AddListener((c, source, button) => events.Add("up " + button));
        // Only this listener records the source, to check that D-pad events report Keyboard1.
        controller.XBoxDPadButtonDown.AddListener((c, source, button) => events.Add(source + " down " + button));
        controller.XBoxDPadButtonUp.AddListener((c, source, button) => events.Add("up " + button));

        UnityEngine.Input.SetButton("K1_BUTTON_B", true);
        // Holding for two frames still gives one down event, so it fires on the press, not on
        // every frame.
        Step(2);
        Assert.Equal(new[] { "down B" }, events);
        UnityEngine.Input.SetButton("K1_BUTTON_B", false);
        Step();
        Assert.Equal(new[] { "down B", "up B" }, events);
        Assert.True(controller.HasReceivedInput);

        events.Clear();
        // Just under the tolerance counts as no press.
        UnityEngine.Input.SetAxis("K1_DPAD_Y", Settings.DPadButtonTolerance - 0.01f);
        Step();
        Assert.Empty(events);
        UnityEngine.Input.SetAxis("K1_DPAD_Y", Settings.DPadButtonTolerance + 0.01f);
        Step();
        // Jumping from up to -1 in one frame must release Up before pressing Down.
        UnityEngine.Input.SetAxis("K1_DPAD_Y", -1);
        Step();
        Assert.Equal(new[] { "Keyboard1 down Up", "up Up", "Keyboard1 down Down" }, events);
    }
}
