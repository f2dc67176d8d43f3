/*
 * Decides whether a character may stand idle by testing its current facing's check points against
 * the active NavMesh. The constructor indexes child transforms by name as facing suffixes, and
 * AllowIdle reuses its last answer while position and facing are unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace AC
{
	public class IdleNavmeshCheck
	{
		private readonly Char character;
		
		private bool lastCheckedResult = false;
		private Vector3 lastCheckedPosition = Vector3.zero;
		private string lastCheckedDirection = "";
		
		/// <summary>
		/// Keyed by child name, which must equal a facing suffix; children sharing a name form one
		/// list.
		/// </summary>
		private readonly Dictionary<string, List<Transform>> directionCollisionChecks = new Dictionary<string, List<Transform>>();

		public IdleNavmeshCheck(Char character)
		{
			this.character = character;

			if (character.IdleCollisionChecks == null)
			{
				return;
			}
			
			foreach (var spriteDirection in character.IdleCollisionChecks.GetChildren().GroupBy(x => x.name))
			{
				directionCollisionChecks.Add(spriteDirection.Key, spriteDirection.Select(x => x.transform).ToList());
			}
		}

		public bool AllowIdle()
		{
			// Without check points, such as when IdleCollisionChecks is null, idling is always
			// allowed.
			if (directionCollisionChecks.Count == 0)
			{
				return true;
			} 
			
			var currentPosition = character.transform.position;
			var direction = character.GetSpriteDirectionSuffix(false); 

			if (currentPosition == lastCheckedPosition && direction == lastCheckedDirection)
			{
				return lastCheckedResult;
			}
			
			bool positionOkay = true;

			// A facing without check points of its name allows idling.
			foreach (var pointTransform in directionCollisionChecks.GetValueOrDefault(direction) ?? Enumerable.Empty<Transform>())
			{
				// Only the x scale is used, so localPosition (0.5,0,0) at scale 2 gives a point 1
				// unit right.
				var requiredPos = currentPosition + pointTransform.localPosition * character.transform.lossyScale.x;
				var validPos = AC.ControllerNavigationValidator.GetValidNavMeshPosition(character.GetActiveNavMesh(),
					currentPosition, requiredPos);

				// A moved point lies off the NavMesh, so one failing point denies idling.
				if (requiredPos != validPos)
				{
					positionOkay = false;
					break;
				}
			}

			lastCheckedPosition = currentPosition;
			lastCheckedDirection = direction;
			lastCheckedResult = positionOkay;
			return positionOkay;
		}
	}
}
