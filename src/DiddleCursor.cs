/*
 * A per-player cursor that steps across a grid by gridSpacing and stays clamped to the grid.
 * During its turn, or in ChaosDiddler mode, it tells the object under it to rotate by sending that
 * object a message. GameController creates one cursor per player, assigns player, and drives it
 * from controller input and from turn changes through StartTurn and EndTurn.
 */
using Assets.Scripts;
using Assets.Scripts.Types;
using UnityEngine;

public class DiddleCursor : MonoBehaviour
{
    public CryptoClashPlayer player;

    public int gridRows = 10;
    public int gridColumns = 10;
    public float gridSpacing = 1;
    public Color[] playerColors;
    public AudioClip moveSound;
    public AudioClip rotateSound;    
    /// <summary>
    /// Shared by every cursor, so each Start takes the next entry of playerColors; with three
    /// colors the first three cursors get one each and any later cursor keeps its prefab color.
    /// </summary>
    static int _StaticPlayerColorIndex = 0;
    /// <summary>
    /// Gates rotation only; movement works whether or not it is this cursor's turn.
    /// </summary>
    bool isTurn = false;
    public void EndTurn()
    {
        isTurn = false;
        var renderer = gameObject.GetComponent<SpriteRenderer>();
        var color = renderer.color;
        renderer.color = color;
    }

    public void MoveDown()
    {        
        var position = gameObject.transform.position;
        position.y -= gridSpacing;
        if (position.y < 0)
        {
            position.y = 0;
        }
        
        gameObject.transform.position = position;
        GetComponent<AudioSource>().PlayOneShot(moveSound);
    }

    public void MoveLeft()
    {
        var position = gameObject.transform.position;
        position.x -= gridSpacing;
        if (position.x < 0)
        {
            position.x = 0;
        }
        gameObject.transform.position = position;
        GetComponent<AudioSource>().PlayOneShot(moveSound);
    }

    public void MoveRight()
    {
        var position = gameObject.transform.position;
        position.x += gridSpacing;
        // Clamps to gridColumns * gridSpacing, so with 10 columns and spacing 1 the x positions
        // run from 0 to 10, eleven stops; MoveUp clamps the same way with gridRows, and MoveDown
        // and MoveLeft clamp at 0.
        if (position.x > (gridColumns * gridSpacing))
        {
            position.x = (gridColumns*gridSpacing);
        }
        gameObject.transform.position = position;
        GetComponent<AudioSource>().PlayOneShot(moveSound);
    }

    public void MoveUp()
    {        
        var position = gameObject.transform.position;
        position.y += gridSpacing;
        if (position.y > (gridRows * gridSpacing))
        {
            position.y = (gridRows * gridSpacing);
        }
        gameObject.transform.position = position;
        GetComponent<AudioSource>().PlayOneShot(moveSound);
    }

    public void RotateLeft()
    {
        // The sound plays even when the rotation is not forwarded.
        if (isTurn || Settings.CurrentGameMode == GameMode.ChaosDiddler)
        {
            FindNodeAndMessage("RotateLeft");            
        }
        GetComponent<AudioSource>().PlayOneShot(rotateSound);
    }

    public void RotateRight()
    {
        if (isTurn || Settings.CurrentGameMode == GameMode.ChaosDiddler)
        {
            
            FindNodeAndMessage("RotateRight");            
        }
        GetComponent<AudioSource>().PlayOneShot(rotateSound);
    }

    public void StartTurn()
    {
        isTurn = true;
        var renderer = gameObject.GetComponent<SpriteRenderer>();
        var color = renderer.color;
        renderer.color = color;
    }

    private void FindNodeAndMessage(string message)
    {
        // The message goes by name to whatever object's collider this 2D raycast from the cursor
        // position reports; DontRequireReceiver lets objects without a matching method ignore it.
        var hit = Physics2D.Raycast(transform.position, Vector3.forward);
        if (hit.collider != null && hit.collider.gameObject != null)
        {
            hit.collider.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Start()
    {
        var text = GetComponentInChildren<TextMesh>();
        // Reads player, so GameController must assign it after Instantiate and before this Start
        // runs.
        text.text = player.ShortControllerPrefix;
        if (_StaticPlayerColorIndex < playerColors.Length)
        {
            var renderer = gameObject.GetComponent<SpriteRenderer>();
            renderer.color = playerColors[_StaticPlayerColorIndex];
            _StaticPlayerColorIndex++;
        }
    }
}
