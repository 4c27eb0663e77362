/*
 * Moves networked military models by buffering timestamped position and rotation snapshots as
 * Frames. UpdateState drops stale snapshots, trims a target more than 100 units away and, when the
 * queue is empty, starts ProgressThroughFrames. That coroutine interpolates to each Frame in
 * order, speeding up when the buffer grows and slowing down when it runs low.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Frame contains all the data about an entity at a single point in time.
/// </summary>
public class Frame
{
    public Vector3 Position;
    public Quaternion Rotation;
    public double TimeStamp;
    /// <summary>
    /// Seconds the interpolation should take to reach this frame from the previous one.
    /// </summary>
    public float TravelTime;

    public Frame(Vector3 pos, Quaternion rot, float travelTime, double timestamp)
    {
        Position = pos;
        Rotation = rot;
        TimeStamp = timestamp;
        TravelTime = travelTime;
    }
}

/// <summary>
/// Mono Representation for Moving Military Entities
/// </summary>
public class EntityMonoMovableMilitary : EntityMonoMilitary
{
    #region Fields

    public double LastUpdateTime;
    protected float rotationDamping = 0.85f;
    public LinkedList<Frame> Frames = new LinkedList<Frame>();

    #endregion

    #region Setup

    public override void Move(Vector3 rightClickedPosition)
    {
        World.MoveSelectedEntities(rightClickedPosition);
        GameAudio.PlaySound(GameAudio.CommandMove);
        Instantiate(InputHandler.RightClickFlag, rightClickedPosition, Quaternion.identity); //Spawn flag wherever the Terrain was clicked, default use
    }

    public void UpdateState(Vector3 pos, Quaternion rot, double timestamp)
    {
        // Out-of-order or duplicate timestamps are ignored. LastUpdateTime starts at 0, so the
        // first positive timestamp is always accepted.
        if (timestamp <= this.LastUpdateTime)
        {
            return;
        }

        this.LastUpdateTime = timestamp;

        var militaryEntity = Entity as IMilitaryEntity;
        var militaryTarget = militaryEntity.Target;
        if (militaryTarget != null && militaryTarget.Mono != null)
        {
            float distance = Vector3.Distance(this.transform.position, militaryTarget.Position);
            if (distance > 100)
            {
                militaryEntity.Target = null;
            }
        }


        // Snapping here and stopping the coroutine leaves the queue empty, so the branch below
        // restarts interpolation from the newest snapshot.
        if (Frames.Count > 100) //Snap to last frame if too many frames are buffering - occurs normally when client experiences lag
        {
            Frame lastFrame = Frames.Last();
            this.transform.position = lastFrame.Position;
            this.transform.rotation = lastFrame.Rotation;
            this.AlignToTerrain();
            Frames.Clear();
            this.StopAllCoroutines();
        }

        if (Frames.Count == 0)
        {
            // The first frame's travel time is the snapshot's age against network time; later
            // frames use the gap to the previous timestamp.
            Frames.AddFirst(new Frame(pos, rot, (float)Math.Abs(uLink.Network.time - timestamp), timestamp));
            this.StartCoroutine(ProgressThroughFrames());
        }
        else
        {
            Frames.AddLast(new Frame(pos, rot, (float)(timestamp - Frames.Last().TimeStamp), timestamp));
        }
    }

    #endregion

    protected override void Start()
    {
        base.Start();
    }

    System.Collections.IEnumerator ProgressThroughFrames()
    {
        // The short delay lets a few frames build up before interpolation begins.
        yield return new WaitForSeconds(0.2f);

        while (Frames.Count > 0)
        {
            Frame nextFrame = Frames.First();

            float i = 0.0f;
            float rate = 1.0f / nextFrame.TravelTime;

            // Count includes the frame being played. With TravelTime 0.1 and 5 frames, the rate is
            // 10 + 10×0.3 = 13, about 0.077 s. With 1 frame, it is 10 − 10×0.08 = 9.2; 3 frames
            // leave it unchanged.
            if (Frames.Count > 3)
            {
                rate += rate * (0.06f * Frames.Count);
            }
            else
            {
                rate -= rate * (0.04f * (3 - Frames.Count));
            }


            // Caps each leg at one second; a TravelTime of 2 gives rate 0.5, raised to 1. A
            // TravelTime of 0 gives an infinite rate, and because Lerp clamps, the leg ends in one
            // step.
            if (rate < 1.0f)
            {
                rate = 1.0f;
            }

            // Starting from the current transform rather than the previous frame keeps motion
            // smooth after a snap or terrain realignment.
            Vector3 startPosition = this.transform.position;
            Quaternion startRotation = this.transform.rotation;


            while (i < 1)
            {
                i += Time.deltaTime * rate;

                this.transform.position = Vector3.Lerp(startPosition, nextFrame.Position, i);
                this.transform.rotation = Quaternion.Lerp(startRotation, nextFrame.Rotation, i);
                this.AlignToTerrain();
                yield return new WaitForEndOfFrame();
            }

            Frames.RemoveFirst();
        }

    }
}
