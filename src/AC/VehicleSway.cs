using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace AC
{
    /// <summary>
    /// Moves a GameObject from left to right. Used for Vehicles to give the illusion 
    /// that they're passing by the train at some distance.
    /// </summary>
    public class VehicleSway : MonoBehaviour
    {
        /// <summary>
        /// Distance in units from side to side. The GameObject will start and stop exactly at its current position.
        /// </summary>
        [FormerlySerializedAs("SwayStrength")]
        public float Strength = 1;

        /// <summary>
        /// Determines how quickly it moves back and forth. Higher values will trigger faster/more movement changes.
        /// </summary>
        public float Speed = .5f;
        private FrameLockedTime frameTime;
        private Vector3 startPosition;

        private void Awake()
        {
            frameTime = new FrameLockedTime(10);
            frameTime.SetOffsetStart(UnityEngine.Random.Range(0, 100));
            startPosition = transform.position;
        }

        private void Update()
        {
            frameTime.Update();
            var noise = Noise.cnoise(frameTime.Time * Speed, 0) * Noise.cnoise(0, frameTime.Time * Speed);
            noise = Mathf.Sign(noise) * Mathf.Pow(Mathf.Abs(noise), 1.3f);
            transform.position = startPosition + new Vector3(noise * Strength, 0, 0);
        }
    }
}
