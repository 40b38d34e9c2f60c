/*
 * Drives the player character. Each Update applies movement force from the raw axes and, on an
 * "Interact" press, calls the current interactable. Both steps are gated by flags that cutscenes
 * and minigames clear through DisablePlayerInput. It also tracks the interactable reported by the
 * interact box and points the interact box pivot along the movement direction. For minigames it
 * aims the camera at a minigame pivot, plays the pull animations, and shows the won mandrake
 * sprite until EndMinigamePlayerSetup clears it.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    [Header("Reference")]
    [SerializeField] CameraController cameraController;
    [SerializeField] Transform selfTransform;
    [SerializeField] Rigidbody2D selfRigidbody2D;
    [SerializeField] Animator selfAnimator;

    [Header("Movement")]
    [SerializeField] float moveSpeed;

    [Header("Interaction")]
    [SerializeField] Transform interactBoxPivot;
    IInteractable currentInteractable = null;

    [Header("Minigame")]
    [SerializeField] Transform minigameCameraPivot;
    [SerializeField] SpriteRenderer mandrakeSpriteRenderer;
    [SerializeField] Sprite nullSprite;

    [SerializeField] bool canMove = true;
    [SerializeField] bool canInteract = true;

    public void SetCurrentInteractable(IInteractable interactable)
    {
        currentInteractable = interactable;
    }

    public void RemoveCurrentInteractable()
    {
        currentInteractable = null;
    }

    public void StartMinigamePlayerSetup()
    {
        DisablePlayerInput();
        cameraController.ChangeCameraTarget(minigameCameraPivot);
        selfAnimator.SetTrigger("Pull");
    }

    public void EndMinigamePlayerSetupSuccess(Sprite mandrakeSprite)
    {
        selfAnimator.SetTrigger("Pull Success");
        mandrakeSpriteRenderer.sprite = mandrakeSprite;
    }

    public void EndMinigamePlayerSetup()
    {
        EnablePlayerInput();
        mandrakeSpriteRenderer.sprite = nullSprite;
        cameraController.ChangeCameraTarget(selfTransform);
    }

    public void Teleport(Vector3 position)
    {
        // Points the interact box pivot at the spot just below the player's current position
        // before moving.
        interactBoxPivot.LookAt(selfTransform.position + selfTransform.up * -1, Vector3.right);
        selfRigidbody2D.velocity = Vector2.zero;
        // Velocity is zeroed first so no leftover motion carries the player off the pivot after
        // the jump.
        selfTransform.position = position;
    }

    public void TeleportWithSmoothing(Vector3 position)
    {
        interactBoxPivot.LookAt(selfTransform.position + selfTransform.up * -1, Vector3.right);
        selfRigidbody2D.velocity = Vector2.zero;
        selfTransform.DOMove(position, 0.5f).SetEase(Ease.OutCirc);
    }

    public void DisablePlayerInput()
    {
        canMove = false;
        canInteract = false;
    }

    public void EnablePlayerInput()
    {
        canMove = true;
        canInteract = true;
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(this);
        }

        mandrakeSpriteRenderer.sprite = nullSprite;
    }

    void Update()
    {
        if (canMove)
        {
            Move();
        }

        if (canInteract)
        {
            Use();
        }
    }

    void Move()
    {
        // Combines the raw horizontal and vertical axes in the player's local frame. For keys each
        // axis is -1, 0 or 1, so a diagonal has a magnitude of about 1.41 before normalizing.
        Vector2 moveVector = selfTransform.right * Input.GetAxisRaw("Horizontal") + selfTransform.up * Input.GetAxisRaw("Vertical");
        selfAnimator.SetBool("isMoving", (moveVector.magnitude == 0 ? false : true ));
        // Normalizing keeps a diagonal push as strong as a straight one, and a zero vector stays
        // zero, so no force is added when idle.
        selfRigidbody2D.AddForce(moveVector.normalized * moveSpeed * Time.deltaTime);

        // Turns the interact box pivot toward the movement direction so the box sits on the side
        // the player is heading.
        interactBoxPivot.LookAt(selfTransform.position + (Vector3)moveVector, Vector3.right);
    }

    void Use()
    {
        if (Input.GetButtonDown("Interact"))
        {
            if (currentInteractable != null) currentInteractable.Interact();
        }
    }
}
