/*
 * Moves a coloured, value-scaled sprite from where it spawns to Target over TimeToTarget seconds,
 * then hands itself to Target through a QueuePacket message and destroys itself. Update drives the
 * motion with real frame time, while delivery is timed by counting FixedUpdate steps; both are
 * derived from TimeToTarget.
 */
using Assets.Scripts.Types;
using UnityEngine;

public class Packet : MonoBehaviour 
{
    public float TimeToTarget = 1f;
    public float ValueToSizeMultiplier = 0.2f;
	public float maxPacketSize = 4;

    Vector3 StartPosition;
    public Transform Target;

    public float CryptoValue;
    public CurrencyType CurrencyType;
    float TotalTime;

    int FramesToTarget;
    void Start()
    {
        StartPosition = transform.position;
        // Converts the travel time into fixed steps, e.g. 1 second at the default fixedDeltaTime
        // of 0.02 gives 50 steps.
        FramesToTarget = Mathf.RoundToInt(TimeToTarget / Time.fixedDeltaTime);

        // CurrencyType is read here, so it must be set before Start runs.
        ChangeColor(CurrencyType);
    }

    void Update() 
    {
        // Cap at 100%
        float f = Mathf.Clamp01(TotalTime / TimeToTarget);

        transform.position = Vector3.Lerp(StartPosition, Target.position, f);
        TotalTime += Time.deltaTime;
    }

    void FixedUpdate()
    {
        // Fires once, when the counter reaches zero; Destroy takes effect at the end of the frame,
        // after the decrement below.
        if (FramesToTarget == 0)
        {
            // all done!
            Target.SendMessage("QueuePacket", this, SendMessageOptions.DontRequireReceiver);
            Destroy(this.gameObject);
        }
        FramesToTarget--;
    }

    public void SetCryptoValue(float value)
    {
        this.CryptoValue = value;

        // Multiplies the existing scale, so each call compounds. The value 10 gives 2, the value 3
        // gives 0.6 which is raised to 1, and the value 50 gives 10 which is capped at
        // maxPacketSize 4.
        this.transform.localScale *=
            Mathf.Clamp(value*ValueToSizeMultiplier,
                        1,
                        maxPacketSize);
    }

    void ChangeColor(CurrencyType currencyType)
    {
        switch (currencyType)
        {
            case CurrencyType.Red:
                {
                    this.transform.GetComponentInChildren<SpriteRenderer>().color = Color.red;
                    break;
                }
            case CurrencyType.Green:
                {
                    this.transform.GetComponentInChildren<SpriteRenderer>().color = Color.green;
                    break;
                }
            case CurrencyType.Yellow:
                {
                    this.transform.GetComponentInChildren<SpriteRenderer>().color = Color.yellow;
                    break;          
                }
            case CurrencyType.Blue:
                {
                    this.transform.GetComponentInChildren<SpriteRenderer>().color = new Color(65f / 255f, 73f / 255f, 1f);
                    break;
                }
        }
    }
}
