/*
 * Moves a remote character or enemy toward the network states given to it. NewState pushes each
 * state into a 20-slot buffer with the newest in slot 0, and also keeps it as lastStateReceived.
 * For objects tagged "People" or "Enemy", each frame picks a delay from the average ping. It then
 * chases slot 0 while that state is newer than network time minus the delay, and otherwise settles
 * on the last received state.
 */
using System;
using UnityEngine;

public class TransformSynchronization : MonoBehaviour
{
    int TimestampCount;
    /// <summary>
    /// The delay subtracted from TimeManager's network time. UpdateTimeValues resets it from the
    /// ping ladder before every use.
    /// </summary>
    double InterpolationBackTime = 200;
    double ExtrapolationLimit = 1000;
    [Serializable]
    public struct State
    {
        public double Timestamp;
        public Vector3 Pos, Velocity;
        public Quaternion Rot;
        public Vector3 AngularVelocity;
        public int ReadTimes;

        public State(double timestamp, Vector3 pos, Quaternion rot, Vector3 velocity, Vector3 angularVelocity)
        {
            Timestamp = timestamp;
            Pos = pos;
            Rot = rot;
            Velocity = velocity;
            AngularVelocity = angularVelocity;
            ReadTimes = 0;
        }
    }
    public State[] BufferedState = new State[20];
    public State lastSentState = new State(0, Vector3.zero, Quaternion.identity, Vector3.zero, Vector3.zero);
    public State lastStateReceived = new State(0, Vector3.zero, Quaternion.identity, Vector3.zero, Vector3.zero);

    public bool CurrentlyInterpolating = true;
    void Update()
    {
        bool isPlayer = this.tag == "People";
        bool isEnemy = this.tag == "Enemy";
        if (isPlayer || isEnemy)
            UpdateMovement();
    }

    void UpdateMovement()
    {
        UpdateTimeValues();
        double currentTime = TimeManager.Instance.NetworkTime - InterpolationBackTime;
        bool shouldMove = false;
        // Example: network time 10000 and ping 120 give a delay of 200, so currentTime is 9800,
        // and a newest timestamp of 9900 takes the first branch. With nothing received yet the
        // timestamp is 0, so the second branch runs while currentTime is positive.
        if (BufferedState[0].Timestamp > currentTime)
        {
            shouldMove = true;
        }
        if (shouldMove)
        {
            CurrentlyInterpolating = true;
            // Movement chases the newest state (slot 0).
            State target = BufferedState[0];
            Vector3 moveVector = target.Pos - this.transform.position;
            if (this.tag == "People")
            {
                // Gaps of 0.1 or less are left alone. Otherwise the direction is scaled to the
                // target state's speed while y keeps the raw gap, so a gap of (3,0,4) at speed 2
                // becomes (1.2,0,1.6) times deltaTime.
                if (moveVector.magnitude > .1f)
                {
                    float saveY = moveVector.y;
                    moveVector = moveVector.normalized * target.Velocity.magnitude;
                    moveVector.y = saveY;
                    this.GetComponent<CharacterController>().Move(moveVector * Time.deltaTime);
                }
                this.GetComponentInChildren<NetworkSyncAnimation>().PlayAnimation();
                // A t of 2·deltaTime turns about 3% of the remaining angle per frame at 60 frames
                // per second.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, target.Rot, Time.deltaTime * 2);
            }
            else if (this.tag == "Enemy")
            {
                Rigidbody rigidbody = this.GetComponent<Rigidbody>();
                // Enemies are placed exactly at the target pose through the Rigidbody instead of
                // eased toward it.
                rigidbody.MovePosition(target.Pos);
                rigidbody.MoveRotation(target.Rot);
            }
        }
        else
        {
            CurrentlyInterpolating = false;
            State target = BufferedState[0];
            if (this.tag == "People")
            {
                Vector3 moveVector = target.Pos - this.transform.position;
                if (moveVector.magnitude > .1f)
                {
                    float saveY = moveVector.y;
                    moveVector = moveVector.normalized * target.Velocity.magnitude;
                    moveVector.y = saveY;
                    this.GetComponent<CharacterController>().Move(moveVector * Time.deltaTime);
                }
                transform.localRotation = Quaternion.Slerp(transform.localRotation, lastStateReceived.Rot, Time.deltaTime * 2);
                this.GetComponentInChildren<NetworkSyncAnimation>().PlayAnimation();
            }
            else if (this.tag == "Enemy")
            {
                // With no fresh state, the enemy is set straight to the last received position.
                this.transform.position = lastStateReceived.Pos;
                Rigidbody rigidBody = this.GetComponent<Rigidbody>();
                rigidBody.MoveRotation(lastStateReceived.Rot);
            }
        }
    }

    public void UpdateTimeValues()
    {
        double averagePing = TimeManager.Instance.AveragePing;
        // Rounds the ping up to the next step: 150 gives 200, and 600 or more gives 1000.
        if (averagePing < 50)
        {
            InterpolationBackTime = 50;
        }
        else if (averagePing < 100)
        {
            InterpolationBackTime = 100;
        }
        else if (averagePing < 200)
        {
            InterpolationBackTime = 200;
        }
        else if (averagePing < 400)
        {
            InterpolationBackTime = 400;
        }
        else if (averagePing < 600)
        {
            InterpolationBackTime = 600;
        }
        else
        {
            InterpolationBackTime = 1000;
        }
    }
    public void NewState(State newState)
    {
        lastStateReceived = newState;
        // Copying from the end backwards shifts each state one slot older before it is
        // overwritten, and the state in slot 19 drops out.
        for (int i = BufferedState.Length - 1; i > 0; i--)
        {
            BufferedState[i] = BufferedState[i - 1];
        }
        BufferedState[0] = newState;
    }

}
