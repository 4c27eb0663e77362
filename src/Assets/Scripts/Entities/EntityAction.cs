/*
 * Ties a description and a hotkey to an Action callback, all three fixed at construction.
 */
using System;
using UnityEngine;

public class EntityAction
{
    public readonly string Description;
    public readonly KeyCode Hotkey;
    public readonly Action Action;

    public EntityAction(string description, KeyCode hotkey, Action action)
    {
        Description = description;
        Hotkey = hotkey;
        Action = action;
    }
}
