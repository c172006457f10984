/*
 * Controls one hex tile of the arena: its material, its highlight, path and selection data, and
 * its vertical position. Height changes run inside Update through three independent modes that can
 * overlap: a move driven by the ArenaBuilder's shared tween, a constant-speed drift, and an eased,
 * optionally delayed tween toward an integer height. Awake needs to run before any move call,
 * because it caches the ArenaAnimator used for easing and finds an ArenaBuilder when none is
 * assigned. Move refreshes the height bounds from that builder before starting a tween.
 */
using UnityEngine;

public class ArenaPiece : MonoBehaviour {

	//TYPE OF PIECE
	public enum PieceType {
		WATER,
		GRASS
	}

    //TYPE OF START PIECE
    public enum StartType
    {
        ALLY,
        ENEMY
    }

    //PIECE LAYOUT POSITION
	public Vector2 position;
    public int listX;
    public int listY;

    //INDICATOR FOR START
    public bool isStartPiece;

	//POSITIONS
	int minPosY;
	/// <summary>
	/// Height bounds are ±heights/2, so heights 10 gives a range of -5..5.
	/// </summary>
	int maxPosY;
	public int currentPosY;

    public int heights = 10;

    //TYPE OF PIECE
    public StartType startType;
	public PieceType type = PieceType.GRASS;

	//USED TO BE ANIMATED
	public bool moving;
	public float startHeight;
	public float endHeight;

	//VALID MOVEMENT OR INVALID MOVEMENT
	bool isValidMovementHex = false;

	//MATERIALS
	public Material[] materials;

	//ANIMATION VALUES
	public bool customMove;
	private float speedFactor = 10f;
	private float speed;
	private int direction = 1;
	private bool tweening;
	private Vector3 currentTween;
	private float startTime;
	private float delayTime;
    private float moveTime = 2f;

	//ARENABULDER
	public ArenaBuilder arenaBuilder;

	//REFERENCE TO ARENA ANIMATOR
	private ArenaAnimator animator;

    //REFERENCE TO CURRENT HIGHLIGHT GAMEOBJECT
	private GameObject currentHighlight;

	//FOR A STAR
	public ArenaPiece pathParent;
	public int F;
	public int G;
	public int H;
    private int currentDistanceInSelection = -1;

	//ARENAPIECE IS AWAKE
	void Awake() {
		animator = ArenaAnimator.Instance;

		//SET ARENABUILDER
		if(!arenaBuilder)
			arenaBuilder = FindObjectOfType(typeof(ArenaBuilder)) as ArenaBuilder;

        maxPosY = heights / 2;
        minPosY = -maxPosY;
	}

	//ARENAPIECE IS STARTED
	void Start () {
	}

    void Update() {
        if (moving) {
            if (arenaBuilder.TweenDone()) {
                moving = false;
            } else {
                // The tween position is halved and the target overshoots to twice the distance, so
                // the piece still ends at endHeight when the position reaches 1. For example, with
                // start 0 and end 2 the lerp runs from 0 to 4, and at t 0.5 it gives 2. Mathf.Lerp
                // clamps t to the 0..1 range.
                float height = Mathf.Lerp(startHeight, endHeight + (endHeight - startHeight), arenaBuilder.GetTweenPosition() / 2f);

                transform.position = new Vector3(transform.position.x, height, transform.position.z);
            }
        }

        if (customMove) {
            Vector3 position = transform.position;
            // direction is 0 after StopMove, so ContinousMove adds no motion until MoveUp or
            // MoveDown sets a direction again.
            position.y += Time.deltaTime * speed * direction;
            transform.position = position;
        }

        if (tweening && startTime <= Time.time) {
            // currentTween holds three values: x is the start height, z is the target height and y
            // is the current eased height. Progress is the elapsed time divided by moveTime, and
            // the tween waits until startTime has passed.
            currentTween.y = animator.Ease(currentTween.x, currentTween.z, (Time.time - startTime) / moveTime);
            Vector3 position = transform.position;

            transform.position = new Vector3(position.x, currentTween.y, position.z);

            if ((Time.time - startTime) / moveTime >= 1f) {
                tweening = false;
            }
        }
    }

	//SET HEIGHT
	public void ToHeight(float height) {
		startHeight = transform.position.y;
		endHeight = height;
		moving = true;
	}

	//SET TYPE
	public void SetType(PieceType type) {
		// The material is refreshed only when the type changes, so the starting GRASS value never
		// applies a material by itself.
		if(this.type != type) {
			this.type = type;

			UpdateType();
		}
	}
	
	//UPDATE TYPE
	private void UpdateType () {
		int matIndex = -1;
        switch (type) {
            case PieceType.GRASS:
                matIndex = 0;
                break;
            case PieceType.WATER:
                matIndex = 1;
                break;
        }

        // A materials array that is too short leaves the current material unchanged. GRASS uses
        // slot 0 and WATER uses slot 1.
        if (matIndex != -1 && materials.Length > matIndex) {
            Renderer r = GetComponentInChildren<Renderer>();
            r.material = materials[matIndex];
        }
	}

	//MOVE UP WITH POWER
	public void MoveUp(float power) {
		customMove = true;

		direction = 1;
		speed = speedFactor * power;
	}

	//MOVE DOWN WITH POWER
	public void MoveDown(float power) {
		customMove = true;

		direction = -1;
		speed = speedFactor * power;
	}

	//STOP MOVEMENT
	public void StopMove() {
		customMove = false;
		direction = 0;
	}

	public void Move(float height) {
		Move(height, 0);
	}

	//MOVETOPOS BY 3 POSITION
	public void MovePiece(int height, float delay) {
		startTime = Time.time + delay;
		currentTween = transform.position;
		currentTween.x = currentTween.y;
		currentPosY = height;
		currentTween.z = currentPosY;
		tweening = true;
	}

    //MOVETOPOS BY 3 POSITION
    private void MovePieceAdd(int height, float delay) {
        startTime = Time.time + delay;
        currentTween = transform.position;
        currentTween.x = currentTween.y;
        // The sum is clamped to the current bounds. For example, 4 + 3 with a maximum of 5 gives
        // 5.
        currentPosY += height;

        if (currentPosY > maxPosY) {
            currentPosY = maxPosY;
        } else if (currentPosY < minPosY) {
            currentPosY = minPosY;
        }

        currentTween.z = currentPosY;
        tweening = true;
    }

	//MOVE TO POSITION
	public void Move(float heightFactor, float delay) {
        moveTime = arenaBuilder.moveTime;

        maxPosY = arenaBuilder.heights / 2;
        minPosY = -maxPosY;

        // The cast truncates toward zero. With heights 10, a factor of 0.75 gives 2.5, which
        // becomes 2, and a factor of 0.25 gives -2.5, which becomes -2.
        MovePiece((int)Mathf.Lerp(minPosY, maxPosY, heightFactor), delay);
	}
	
	//MOVE ADD --> MOVE AN ADDITIONAL HEIGHT TO THE CURRENT HEIGHT
	public void MoveAdd(int height, float delay) {
		MovePieceAdd(height, delay);
	}

	//MOVEFORCE --> MOVE WITHOUT CHECKING
	public void MoveForce(int height, float delay) {
		// Unlike MoveAdd, the height is not clamped to the bounds.
		MovePiece (height, delay);
	}
	
	//MOVE INSTANT
	public void MoveInstant(float height) {
		// Sets y directly without touching currentPosY or any running tween, so an active tween
		// overrides it on the next frame.
		transform.position = new Vector3(transform.position.x, height, transform.position.z);
	}

	//MOVE CONTINOUS WITH SPEED
	public void ContinousMove(float power) {
		customMove = true;

		speed = speedFactor * power;
	}
	
	//SET VALID MOVEMENT
	public void SetValidMovement(bool valid) {
		isValidMovementHex = valid;
	}
	
	//IS VALID MOVEMENT
	public bool IsValidMovement() {
		return isValidMovementHex;
	}
	
	//SET HIGHLIGHT
	public void SetHighlight(GameObject highlight) {
		currentHighlight = highlight;
		currentHighlight.transform.parent = transform;
		// The highlight is reparented and placed 0.01 above the piece's origin. Only the latest
		// highlight is kept for RemoveHighlight.
		currentHighlight.transform.position = transform.position + new Vector3(0f, 0.01f, 0f);
	}
	
	//REMOVE HIGHLIGHT
	public void RemoveHighlight() {
		if(currentHighlight)
			Destroy (currentHighlight);
	}

    public void SetDistanceInSelection(int distance) {
        currentDistanceInSelection = distance;
    }

    public int Distance {
        // Returns -1 until SetDistanceInSelection is called.
        get { return currentDistanceInSelection; }
    }
}
