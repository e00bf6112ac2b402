/*
 * A routing point for currency packets. Start converts SpawnTime into a count of physics ticks,
 * draws a line to every connection, and creates Output children aimed at NumOutputs consecutive
 * connections beginning at OutputConnectionIndex. Amounts queued for each currency type are summed
 * and, on each spawn tick, split evenly among the outputs as new packets. Rotating shifts the
 * window of used connections, wrapping around at either end.
 */
using System.Collections.Generic;
using Assets.Scripts.Types;
using UnityEngine;
using UnityEngine.PostProcessing;

public class Node : MonoBehaviour
{
    protected int FramesToSpawn;
    /// <summary>
    /// Counts fixed-update ticks toward FramesToSpawn and restarts after each spawn, giving one
    /// spawn every FramesToSpawn ticks.
    /// </summary>
    protected float FrameTimer;

    public List<Transform> Connections;
    public Transform Line;
    public GameObject Output;
    public int OutputConnectionIndex;    
    public Transform PacketPrefab;
    public int NumOutputs = 1;
    public float SpawnTime = 1f;


    protected List<Output> Outputs = new List<Output>();
    /// <summary>
    /// Holds one summed amount per currency type until the next spawn tick empties it.
    /// </summary>
    protected Dictionary<CurrencyType, float> PacketQueue = new Dictionary<CurrencyType, float>();

    public virtual void FixedUpdate()
    {
        if (FrameTimer == FramesToSpawn)
        {
            SpawnPacketsInQueue();
            FrameTimer = 0;
        }
        FrameTimer++;
    }

    public virtual void Start()
    {
        // For example, a SpawnTime of 1 with a fixed step of 0.02 gives 50 ticks between spawns.
        FramesToSpawn = Mathf.RoundToInt(SpawnTime / Time.fixedDeltaTime);
        CreateOutputs();
        CreateLines();
    }

    protected void QueuePacket(Packet packetScript)
    {
        QueuePacket(packetScript.CurrencyType, packetScript.CryptoValue);
    }

    protected void QueuePacket(CurrencyType type, float value)
    {
        if (PacketQueue.ContainsKey(type))
        {
            PacketQueue[type] += value;
        }
        else
        {
            PacketQueue.Add(type, value);
        }
    }

    protected virtual void RotateLeft()
    {
        // Wraps below 0 to the last connection; for example, with 3 connections, index 0 becomes
        // 2.
        OutputConnectionIndex--;
        if(OutputConnectionIndex < 0)
        {
            OutputConnectionIndex = Connections.Count - 1;
        }
            
        // Old outputs are removed first so that Outputs holds only the objects for the current
        // window.
        RemoveOutputs();
        CreateOutputs();
    }

    protected virtual void RotateRight()
    {
        OutputConnectionIndex++;
        if (OutputConnectionIndex >= Connections.Count)
        {
            OutputConnectionIndex = 0;
        }
        RemoveOutputs();
        CreateOutputs();
    }

    protected Packet SpawnPacket(Transform target, CurrencyType type, float value)
    {
        Transform packet = Instantiate(PacketPrefab, transform.position, Quaternion.identity);        
        var packetScript = packet.GetComponent<Packet>();
        packetScript.Target = target;
        packetScript.CurrencyType = type;
        packetScript.SetCryptoValue(value);
        return packetScript;
    }

    private void CreateLines()
    {
        foreach (Transform connection in Connections)
        {
            Transform line = Instantiate(Line, transform.position, Quaternion.identity);
            line.parent = transform;
            var renderer = line.GetComponent<LineRenderer>();
            renderer.SetPosition(0, transform.position);
            renderer.SetPosition(1, connection.position);            
        }
    }

    private void CreateOutputs()
    {
        if(Connections.Count == 0)
        {
            return;
        }
        for (int i = 0; i < NumOutputs; i++)
        {
            // Wraps once: with 4 connections, index 3 and NumOutputs 2, the outputs target
            // connections 3 and 0; if an index is still out of range, the loop stops creating
            // outputs.
            int connectionIndex = OutputConnectionIndex + i;
            if (connectionIndex >= Connections.Count)
            {
                connectionIndex -= Connections.Count;
            }
            if (connectionIndex < 0 || connectionIndex >= Connections.Count)
            {
                return;
            }
            var connection = Connections[connectionIndex];
            
            var outputObj = Instantiate(Output, transform.position, Quaternion.identity);
            outputObj.transform.parent = transform;
            outputObj.GetComponent<Output>().Target = connection;
            Outputs.Add(outputObj.GetComponent<Output>());
        }        

    }

    private void OnDrawGizmos()
    {
        float offset = 0;
        foreach (Transform connection in Connections)
        {
            Vector3 normal = (connection.position - transform.position).normalized * 0.3f;
            // Draws editor-only rays of length 0.3 toward each connection, shading from yellow to
            // blue by 0.3 per connection, so the fifth connection and any later ones are fully
            // blue.
            Gizmos.color = Color.Lerp(Color.yellow, Color.blue, offset);
            Gizmos.DrawRay(transform.position, normal);
            offset += 0.3f;
        }
    }

    private void RemoveOutputs()
    {
        foreach(var output in Outputs)
        {
            Destroy(output.gameObject);
        }
        Outputs.Clear();
    }

    private void SpawnPacketsInQueue()
    {
        foreach (var packetType in PacketQueue)
        {
            foreach (var output in Outputs)
            {
                // Each type's total is divided evenly, so 3 queued across 2 outputs gives two
                // packets of 1.5; with no outputs nothing spawns, and the clear below drops the
                // amount.
                var value = packetType.Value / Outputs.Count;
                SpawnPacket(output.Target, packetType.Key, value);
            }
        }
        PacketQueue.Clear();
    }
}
