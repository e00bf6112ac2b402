/*
 * Tests currency flow end to end on the stub engine: nodes and miners queue currency and send
 * packets along their outputs, packets travel to a target and hand over their value, wallets win
 * past a limit and trigger the next scene, and outputs face their target. Currency enters through
 * SendMessage("QueuePacket"), and results are read back from live packets, labels, colours, scales
 * and the active scene index.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Currency from miners through nodes and packets to wallets.
/// </summary>
public class FlowTests : EngineTest
{
    /// <summary>
    /// Built on a prefab, so it is not among Live&lt;Packet&gt;(); only packets the scripts send
    /// are counted.
    /// </summary>
    static Packet Carrying(CurrencyType currency, float value)
    {
        var packet = Engine.CreatePrefab("held").AddComponent<Packet>();
        packet.CurrencyType = currency;
        packet.SetCryptoValue(value);
        return packet;
    }

    static string Show(Packet packet)
    {
        return packet.Target.name + " " + packet.CurrencyType + " " + packet.CryptoValue;
    }

    [Fact]
    public void NodeMergesQueuedCurrencyAndSplitsItAcrossItsOutputs()
    {
        var node = MakeNode<Node>(0, 0, Make<Transform>("a", 3, 0), Make<Transform>("b", 0, 3));
        node.NumOutputs = 2;
        node.SendMessage("QueuePacket", Carrying(CurrencyType.Red, 3), SendMessageOptions.RequireReceiver);
        node.SendMessage("QueuePacket", Carrying(CurrencyType.Red, 1), SendMessageOptions.RequireReceiver);
        node.SendMessage("QueuePacket", Carrying(CurrencyType.Green, 2), SendMessageOptions.RequireReceiver);
        // Red 3 and Red 1 merge into Red 4, which two outputs split into 2 each, and Green 2
        // splits into 1 each. Nothing is sent within five frames (the 0.1 s SpawnTime). Four
        // packets appear on the sixth frame, and five more frames add none.
        Step(5);
        Assert.Empty(Live<Packet>());
        Step();
        // Sorted so the check does not depend on send order.
        var sent = Live<Packet>().Select(Show).OrderBy(s => s);
        Assert.Equal(new[] { "a Green 1", "a Red 2", "b Green 1", "b Red 2" }, sent);
        Step(5);
        Assert.Equal(4, Live<Packet>().Length);
    }

    [Fact]
    public void RotatingWrapsTheOutputsPastTheLastConnection()
    {
        var node = MakeNode<Node>(0, 0, Make<Transform>("a", 3, 0), Make<Transform>("b", 0, 3), Make<Transform>("c", -3, 0));
        node.NumOutputs = 2;
        // From index 2 of three connections, two outputs take c and then wrap to a. RotateRight
        // shifts them to a b, and RotateLeft moves them back.
        node.OutputConnectionIndex = 2;
        Step();
        Assert.Equal("c a", string.Join(" ", OutputsOf(node).Select(o => o.Target.name)));
        node.gameObject.SendMessage("RotateRight", SendMessageOptions.RequireReceiver);
        Step();
        Assert.Equal("a b", string.Join(" ", OutputsOf(node).Select(o => o.Target.name)));
        node.gameObject.SendMessage("RotateLeft", SendMessageOptions.RequireReceiver);
        Step();
        Assert.Equal("c a", string.Join(" ", OutputsOf(node).Select(o => o.Target.name)));
    }

    [Fact]
    public void MinerQueuesItsValueOncePerOutputEachPeriodAndShowsIt()
    {
        var miner = MakeNode<Miner>(0, 0, Make<Transform>("a", 3, 0), Make<Transform>("b", 0, 3));
        miner.NumOutputs = 2;
        miner.GeneratesCurrencyType = CurrencyType.Green;
        miner.GreenColor = new Color(0, 0.5f, 0);
        Make<SpriteRenderer>("body", 0, 0, miner.transform);
        var label = Make<TextMesh>("label", 0, 0, miner.transform);
        Step();
        // Read after the first frame; each packet sent later must carry this value, one packet per
        // output.
        var value = miner.CryptoValue;
        Step(5);
        Assert.Equal(new[] { value, value }, Live<Packet>().Select(p => p.CryptoValue));
        Assert.Equal("$" + Math.Round(miner.CryptoValue, 3), label.text);
        Assert.Equal(miner.GreenColor, miner.GetComponentInChildren<SpriteRenderer>().color);
        Step(5);
        // Five more frames bring the count to four, so the miner sends once per five frames.
        Assert.Equal(4, Live<Packet>().Length);
    }

    [Fact]
    public void PacketReachesItsTargetAfterTimeToTargetAndHandsOverItsValue()
    {
        var wallet = Wallet("wallet");
        var packet = Make<Packet>("packet", -4, 0);
        Make<SpriteRenderer>("coin", -4, 0, packet.transform);
        packet.Target = wallet.transform;
        // 0.1 s is five frames. After five, the packet is partway along x and has paid nothing;
        // the sixth delivers it, destroys it and credits 10.
        packet.TimeToTarget = 0.1f;
        packet.CurrencyType = CurrencyType.Blue;
        packet.SetCryptoValue(10);
        Assert.Equal(2, packet.transform.localScale.x);
        Step(5);
        Assert.Equal(new Color(65f / 255f, 73f / 255f, 1f), packet.GetComponentInChildren<SpriteRenderer>().color);
        Assert.True(packet.transform.position.x > -4 && packet.transform.position.x < 0);
        Assert.Equal(0, wallet.CashValue);
        Step();
        Assert.True(packet == null);
        Assert.Equal(10, wallet.CashValue);
        // Scale follows value: 2 gives 1, 10 gives 2 and 50 gives 4.
        Assert.Equal(1, Carrying(CurrencyType.Red, 2).transform.localScale.x);
        Assert.Equal(4, Carrying(CurrencyType.Red, 50).transform.localScale.x);
    }

    [Fact]
    public void WalletWinsAboveTheLimitFreezesEveryWalletAndLoadsTheNextSceneWrapping()
    {
        var delay = Settings.DelayInbetweenWinAndNextScene;
        // Settings is static, so the original delay is put back in finally.
        Settings.DelayInbetweenWinAndNextScene = TimeSpan.Zero;
        try
        {
            SceneManager.AddScene(() => Wallet("winner"));
            SceneManager.AddScene(() => Wallet("winner"));
            SceneManager.LoadScene(0);
            var winner = Live<Wallet>().Single();
            var other = Wallet("other");
            // 60 plus 40 shows $100 without winning. One more makes 101, and the win shows at
            // once, with no frame stepped.
            winner.SendMessage("QueuePacket", Carrying(CurrencyType.Red, 60), SendMessageOptions.RequireReceiver);
            winner.SendMessage("QueuePacket", Carrying(CurrencyType.Yellow, 40), SendMessageOptions.RequireReceiver);
            Assert.Equal("$100", winner.ValueLabel.text);
            winner.SendMessage("QueuePacket", Carrying(CurrencyType.Red, 1), SendMessageOptions.RequireReceiver);
            Assert.Equal("$101 WINS!!!", winner.ValueLabel.text);
            // After a win, other wallets take no more currency.
            other.SendMessage("QueuePacket", Carrying(CurrencyType.Red, 1), SendMessageOptions.RequireReceiver);
            Assert.Equal(0, other.CashValue);

            // Loading destroys both old wallets, so they compare equal to null.
            StepUntil(() => SceneManager.GetActiveScene().buildIndex == 1);
            Assert.True(winner == null && other == null);
            winner = Live<Wallet>().Single();
            winner.SendMessage("QueuePacket", Carrying(CurrencyType.Red, 101), SendMessageOptions.RequireReceiver);
            // With two scenes, a win in scene 1 wraps back to scene 0, whose new wallet starts at
            // 0.
            StepUntil(() => SceneManager.GetActiveScene().buildIndex == 0);
            Assert.Equal(0, Live<Wallet>().Single().CashValue);
        }
        finally
        {
            Settings.DelayInbetweenWinAndNextScene = delay;
        }
    }

    [Fact]
    public void OutputTurnsItsUpAxisToItsTarget()
    {
        var output = Make<Output>("output", 1, 1);
        output.Target = Make<Transform>("target", 4, 4);
        Step();
        // From (1,1), the target at (4,4) lies along 45°. Pointing the up axis there takes -45°
        // about z, which eulerAngles reports as 315.
        Assert.Equal(315, output.transform.rotation.eulerAngles.z, 3);
    }
}
