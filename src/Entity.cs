/*
 * Represents one moving blob whose position, size, name label and pointer are driven by timed
 * server updates. UpdateEntityDataEnhanced records where the entity is and where it is headed,
 * plus a velocity, and restarts a timer. UpdateEntity then glides or extrapolates player positions
 * each frame, and LateUpdate eases size and sets depth. Die starts a fade and pull toward the
 * eater that LateUpdateEntity advances until it sets remove. UpdateEntity and LateUpdateEntity are
 * not Unity messages, so something else must call them every frame.
 */
using UnityEngine;

public enum EntityType {
	Unknown,
	Virus,
	Point,
	Player
}

public class Entity : MonoBehaviour {
	public int updateCode;
	public int id;
	public EntityType type;
	public bool remove;
	public bool isVirus;
	public bool isAgitated;
	public string entityName;
	public int skinId;
	public bool showOnTop;
	public Color color;
	public tk2dTextMesh nameTextMesh;
	public EntityRenderer entityRenderer;
	public EntityOutlineRenderer entityOutlineRenderer;
	public GameObject directionPointer;

	public bool isOwnedByCurrentPlayer;

	public float size;
	private Vector3 targetPosition;
	private Vector3 direction;
	private Vector3 newPosition;
	private Vector3 oldPosition;

	public float newSize;
	private float oldSize;

	// Die things
	public bool dying;
	private Entity dieEater;
	private Vector3 diePosition;
	private float elapsed;
	private float dieElapsed;
	private const float dieTime = .3f;

	/// <summary>
	/// Highest message id applied so far. Any update whose id is not above it is dropped, so after
	/// RestartEntity an update with id 0 is ignored.
	/// </summary>
	int lastMessageId;

	#region LifecycleMethods

	private void Start() {

	}

	public void RestartEntity() {
		updateCode = 0;
		id = 0;
		type = EntityType.Unknown;
		remove = false;
		isVirus = false;
		isAgitated = false;
		entityName = null;
		isOwnedByCurrentPlayer = false;
		size = 0;
		targetPosition = Vector3.zero;
		direction = Vector3.zero;
		newPosition = Vector3.zero;
		oldPosition = Vector3.zero;
		newSize = 0;
		oldSize = 0;
		dying = false;
		dieEater = null;
		elapsed = 0;
		dieElapsed = 0;
		lastMessageId = 0;
		color = Color.white;
		diePosition = Vector3.zero;

		nameTextMesh.gameObject.SetActive(false);
		directionPointer.SetActive(false);

		entityRenderer.RestartEntity();
		entityOutlineRenderer.RestartEntity();
	}

	public void Die(Entity eater) {
		// Repeated calls keep the first eater and the first start position.
		if (dying) {
			return;
		}
		dying = true;
		dieEater = eater;
		diePosition = transform.position;
	}

	private void LateUpdate() {
		// Moves 10.4% of the remaining gap per frame, because SmoothStep at 0.2 gives 0.104. For
		// example, size 50 toward 100 becomes 55.2.
		size = Mathf.SmoothStep(size, newSize, 0.2f);
        if (showOnTop) {
			Vector3 pos = transform.position;
			pos.z = -50;
			transform.position = pos;
		} else {
			Vector3 pos = transform.position;
			// Bigger entities get a lower z, for example size 100 gives -5. Entities with
			// showOnTop sit at -50 instead.
			pos.z = -size * 0.05f;
			transform.position = pos;
		}

		float nameSize = size * 1.5f;
		// Labels never shrink below 80, which applies to any size under about 53.3.
		if (nameSize < 80) {
			nameSize = 80;
		}
		nameTextMesh.transform.localScale = new Vector3(nameSize, nameSize, 1);
	}

	#endregion LifecycleMethods

	public void LateUpdateEntity() {
		if (dying) {
			dieElapsed += Time.deltaTime;
			// The fade runs for 0.3 s of summed frame time, then the entity is flagged for removal
			// and left where it is.
			if (dieElapsed > dieTime) {
				remove = true;
				return;
			}

			float t = dieElapsed / dieTime;
			float colA = Mathf.Lerp(1.0f, 0.0f, t);
			color.a = colA;
			if (dieEater != null) {
				Vector3 v = dieEater.transform.position - transform.position;
				float dist = v.magnitude;
				// Sets how far to move toward the eater, clamped to between 0 and the full
				// distance. For example, a distance of 100, size 20 and eater size 100 give
				// 100+24-80=44.
				float targetDist = dist + size * 1.2f - dieEater.size * 0.8f;
				if (targetDist < 0) {
					targetDist = 0;
				} else if (targetDist > dist) {
					targetDist = dist;
				}

				Vector3 target = transform.position + v.normalized * targetDist;
				// The lerp factor is the fade fraction, so the pull strengthens as the death goes
				// on.
				transform.position = Vector3.Lerp(transform.position, target, t);
			}
		}
	}

	public void UpdateEntity() {
		if (dying) {
			return;
		}
		if (type == EntityType.Player) {
			elapsed += Time.deltaTime;
			float t;
			
			Vector3 pos = transform.position;
			// t counts interpolation windows since the last update. A window is two server ticks,
			// so a tickrate of 20 gives 0.1 s.
			if (MultiplayerManagerEnhanced.instance == null) {
				t = elapsed / 0.1f; // we don't know the tickrate so we just assume 10
			} else {
				t = elapsed / ((1f / MultiplayerManagerEnhanced.instance.tickrate) * 2f);
			}

			if (MultiplayerManagerEnhanced.instance != null) {
				// Between 1 and 10 windows after an update, the entity coasts on the measured
				// velocity. Otherwise Slerp, which clamps t to 1, places it between oldPosition
				// and newPosition, or exactly on newPosition once t reaches 1.
				if (t > 1 && t < 10) {
					pos += direction * Time.deltaTime;
				} else {
					pos = Vector3.Slerp(oldPosition, newPosition, t);
				}
			} else {
				if (t > 1) {
					t = 1 + (t - 1) * 0.5f;
				}
				pos = Vector3.Slerp(oldPosition, newPosition, t);
			}

			UpdateDirectionPointer();

			if (entityName != null && MultiplayerManagerEnhanced.instance != null && MultiplayerManagerEnhanced.instance.showNames) {
				// The label is hidden whenever the renderer switches to its simple mesh.
				bool shouldHide = entityRenderer.ShouldUseSimpleMesh();
				if (shouldHide) {
					if (nameTextMesh.gameObject.activeSelf) {
						nameTextMesh.gameObject.SetActive(false);
					}
				} else {
					if (!nameTextMesh.gameObject.activeSelf) {
						nameTextMesh.gameObject.SetActive(true);
					}
				}
				if (nameTextMesh.text != entityName) {
					nameTextMesh.text = entityName;
				}
			} else {
				if (nameTextMesh.gameObject.activeSelf) {
					nameTextMesh.gameObject.SetActive(false);
				}
			}

			// Keeps players inside the 0..10000 square on x and y.
			if (pos.x < 0) {
                pos.x = 0;
            } else if (pos.x > 10000) {
                pos.x = 10000;
            }
            if (pos.y < 0) {
                pos.y = 0;
            } else if (pos.y > 10000) {
                pos.y = 10000;
            }

			transform.position = pos;
        }
            
    }
            

    private void UpdateDirectionPointer() {
		if (isOwnedByCurrentPlayer) {
			if (!directionPointer.activeSelf) {
				directionPointer.SetActive(true);
			}
			// The pointer grows with the square root of size, for example size 100 gives scale
			// 100.
			float rscale = Mathf.Sqrt(size) * 10f;
			directionPointer.transform.localScale = new Vector3(rscale, rscale, 1);
			// Measures the angle from +y, so the pointer's up axis follows the movement direction.
			// For example, direction (1,0) gives -90 degrees.
			float angle = Mathf.Atan2(-direction.x, direction.y) * Mathf.Rad2Deg;
			Quaternion rot = Quaternion.Euler(0, 0, angle);

			directionPointer.transform.rotation = Quaternion.Slerp(directionPointer.transform.rotation, rot, Time.deltaTime * 10);
			// Sits just beyond the rim, for example 140 units out at size 100.
			directionPointer.transform.localPosition = directionPointer.transform.up * (size * 1.1f + 30);
		} else {
			if (directionPointer.activeSelf) {
				directionPointer.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The first update measures its velocity from a zero newPosition, so this clears that bogus
	/// value.
	/// </summary>
	public void AfterFirstDataUpdate() {
		direction = Vector3.zero;
	}

	public void UpdateEntityDataEnhanced(Vector3 targetPosition, float targetSize, int messageId) {
		if (lastMessageId >= messageId) {
			return; // old update
		}
		Vector3 lastNewPosition = newPosition;
		newPosition = targetPosition;
		// Starts from the drawn position rather than the previous target, so the glide has no
		// jump.
		oldPosition = transform.position;
		oldSize = size;
		newSize = targetSize;

		// Velocity per second across skipped messages. For example, 30 units over 2 messages with
		// serverDt 0.05 gives 300. This needs MultiplayerManagerEnhanced.instance to be set.
		direction = (targetPosition - lastNewPosition) / ((messageId - lastMessageId) * MultiplayerManagerEnhanced.instance.serverDt);

		lastMessageId = messageId;

		elapsed = 0;
	}
}
