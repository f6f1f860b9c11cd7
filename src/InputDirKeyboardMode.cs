/*
 * Turns arrow-key presses into a direction vector and remembers the order in which keys went down.
 * GetDirection must be called every frame, because GetKeyDown and GetKeyUp report only on the
 * frame the key changes. It appends newly pressed keys, removes released ones, and clears the list
 * when no key at all is held. One held key gives its own direction. With two or more, the two most
 * recently pressed keys decide: perpendicular keys give a normalized diagonal, and otherwise the
 * newest key's direction wins.
 */
using UnityEngine;
using System.Collections.Generic;


public class InputDirKeyboardMode : InputDirMode
{
    /// <summary>
    /// Held arrows in press order, oldest first, so Last is the most recent press.
    /// </summary>
    private LinkedList<KeyCode> keyList = new LinkedList<KeyCode>();

    public InputDirKeyboardMode()
    {
    }

    public override Vector2 GetDirection()
    {
        Vector2 dir = Vector2.zero;

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // The Contains check keeps each key in the list at most once.
            if (!keyList.Contains(KeyCode.UpArrow))
            {
                keyList.AddLast(KeyCode.UpArrow);
            }
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (!keyList.Contains(KeyCode.DownArrow))
            {
                keyList.AddLast(KeyCode.DownArrow);
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (!keyList.Contains(KeyCode.LeftArrow))
            {
                keyList.AddLast(KeyCode.LeftArrow);
            }
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (!keyList.Contains(KeyCode.RightArrow))
            {
                keyList.AddLast(KeyCode.RightArrow);
            }
        }

        // A released key is removed wherever it sits, so the remaining keys keep their relative
        // order.
        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            if (keyList.Contains(KeyCode.UpArrow))
            {
                keyList.Remove(KeyCode.UpArrow);
            }
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            if (keyList.Contains(KeyCode.RightArrow))
            {
                keyList.Remove(KeyCode.RightArrow);
            }
        }

        if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            if (keyList.Contains(KeyCode.DownArrow))
            {
                keyList.Remove(KeyCode.DownArrow);
            }
        }
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            if (keyList.Contains(KeyCode.LeftArrow))
            {
                keyList.Remove(KeyCode.LeftArrow);
            }
        }

        // If nothing at all is held, leftover entries are dropped, for example from a release on a
        // frame when this method was not called.
        if (!Input.anyKey)
        {
            keyList.Clear();
        }

        // The count picks the rule: none gives zero, one gives that key's axis, and two or more
        // use the newest pair.
        switch (keyList.Count)
        {
            case 0:
                break;
            case 1:
                dir = KeyCountOne();
                break;
            default:
                dir = KeyCountDefault();
                break;
        }

        return dir;
    }

    /// <summary>
    /// Only the last two entries are read. For example, holding Right then Up gives (1,
    /// 1).normalized ≈ (0.707, 0.707). Holding Left then Right gives plain right, since opposite
    /// keys fall to default. With Up, Right, Down held in that order, the Down/Right pair gives (1,
    /// -1).normalized and Up is ignored.
    /// </summary>
    private Vector2 KeyCountDefault()
    {
        if (keyList.Count == 0)
        {
            return Vector2.zero;
        }

        Vector2 dir = Vector2.zero;
        KeyCode lastKey = keyList.Last.Value;
        KeyCode preLastKey = keyList.Last.Previous.Value;

        switch (lastKey)
        {
            case KeyCode.UpArrow:
                switch (preLastKey)
                {
                    case KeyCode.RightArrow:
                        dir = new Vector2(1, 1).normalized;
                        break;
                    case KeyCode.LeftArrow:
                        dir = new Vector2(-1, 1).normalized;
                        break;
                    default:
                        dir = Vector2.up;
                        break;
                }
                break;
            case KeyCode.RightArrow:
                switch (preLastKey)
                {
                    case KeyCode.UpArrow:
                        dir = new Vector2(1, 1).normalized;
                        break;
                    case KeyCode.DownArrow:
                        dir = new Vector2(1, -1).normalized;
                        break;
                    default:
                        dir = Vector2.right;
                        break;
                }
                break;
            case KeyCode.DownArrow:
                switch (preLastKey)
                {
                    case KeyCode.RightArrow:
                        dir = new Vector2(1, -1).normalized;
                        break;
                    case KeyCode.LeftArrow:
                        dir = new Vector2(-1, -1).normalized;
                        break;
                    default:
                        dir = Vector2.down;
                        break;
                }
                break;
            case KeyCode.LeftArrow:
                switch (preLastKey)
                {
                    case KeyCode.UpArrow:
                        dir = new Vector2(-1, 1).normalized;
                        break;
                    case KeyCode.DownArrow:
                        dir = new Vector2(-1, -1).normalized;
                        break;
                    default:
                        dir = Vector2.left;
                        break;
                }
                break;
        }

        return dir;
    }

    /// <summary>
    /// The list holds exactly one key here, so the order of the checks does not change the result.
    /// </summary>
    private Vector2 KeyCountOne()
    {
        Vector2 dir = Vector2.zero;

        if (keyList.Contains(KeyCode.UpArrow))
        {
            dir = Vector2.up;
        }
        else if (keyList.Contains(KeyCode.RightArrow))
        {
            dir = Vector2.right;
        }
        else if (keyList.Contains(KeyCode.DownArrow))
        {
            dir = Vector2.down;
        }
        else if (keyList.Contains(KeyCode.LeftArrow))
        {
            dir = Vector2.left;
        }

        return dir;
    }
}
