/*
 * A node that produces its own currency. On each spawn tick it queues its CryptoValue of
 * GeneratesCurrencyType once per output, and the base class splits that amount across the outputs
 * and sends it as packets. The value drifts randomly after each generation, the child text shows
 * it, and all child sprites are tinted by currency type.
 */
using System;
using UnityEngine;
using Assets.Scripts.Types;

public class Miner : Node
{
    public CurrencyType GeneratesCurrencyType;
    public Color RedColor;
    public Color BlueColor;
    public Color YellowColor;
    public Color GreenColor;
    public float CryptoValue = 1;
    public override void Start()
    {
        // base.Start runs first so that the outputs exist before their sprites are tinted; the
        // inspector CryptoValue is then replaced by a random value from 0.5 to 1.5.
        base.Start();
        ChangeColor();
        CryptoValue = UnityEngine.Random.Range(0.5f, 1.5f);
    }

    public override void FixedUpdate()
    {
        // This check runs before base.FixedUpdate, which makes the same test on this same tick and
        // so spawns the packets just queued.
        if (FrameTimer == FramesToSpawn)
        {
            GenerateCurrency();

            // The drift averages +0.01 per generation, so 1.00 can become anything from 0.91 to
            // 1.11, and the value always stays within 0 to 10000.
            CryptoValue += UnityEngine.Random.Range(-0.09f, 0.11f);
            CryptoValue = Mathf.Clamp(CryptoValue, 0, 10000);
        }
        UpdateText();
        base.FixedUpdate();
    }

    public void ChangeColor()
    {
        var spriteRenderers = transform.GetComponentsInChildren<SpriteRenderer>();
        var textMesh = GetComponentInChildren<TextMesh>();
        switch (GeneratesCurrencyType)
        {
            case CurrencyType.Red:
                ChangeSpriteRendererColor(spriteRenderers, RedColor);
                textMesh.color = RedColor;
                break;
            case CurrencyType.Green:
                ChangeSpriteRendererColor(spriteRenderers, GreenColor);
                textMesh.color = GreenColor;
                break;
            case CurrencyType.Yellow:
                ChangeSpriteRendererColor(spriteRenderers, YellowColor);
                textMesh.color = YellowColor;
                break;
            case CurrencyType.Blue:
                ChangeSpriteRendererColor(spriteRenderers, BlueColor);
                textMesh.color = BlueColor;
                break;
        }
    }

    void ChangeSpriteRendererColor(SpriteRenderer[] spriteRenderers, Color color)
    {
        foreach (var spriteRenderer in spriteRenderers)
        {
            spriteRenderer.color = color;
        }
    }

    void GenerateCurrency()
    {
        // Queues once per output, so with 3 outputs and a value of 1.2 the queue holds 3.6, and
        // the base split then gives each output 1.2.
        foreach (var output in Outputs)
        {
            QueuePacket(GeneratesCurrencyType, CryptoValue);
        }
    }

    void UpdateText()
    {
        var textMesh = GetComponentInChildren<TextMesh>();
        textMesh.text = "$" + Math.Round(CryptoValue, 3);
        
    }

    protected override void RotateLeft()
    {
        base.RotateLeft();
        // Base rotation recreates the output objects, so the tint is applied again to cover their
        // new child sprites.
        ChangeColor();
    }

    protected override void RotateRight()
    {
        base.RotateRight();
        ChangeColor();
    }
}
