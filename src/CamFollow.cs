/*
 * Moves the camera toward the player's head and turns it with the mouse, but only while the game
 * is playing and the quest panel is hidden. Start finds the player's Controller and head transform
 * and copies the player's starting rotation. Update then eases the camera toward the head plus
 * offset and adds mouse deltas to the pitch and yaw angles.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
    private Inputs Inputs;
    private Controller Controller;

    [SerializeField] private Vector3 offset = new Vector3(0f, 0f, 0f);
    [SerializeField] private float _camSpeed = 50f;
    public float _camSens = 0.8f;
    [SerializeField] private Vector2 rot = Vector2.zero;
    private Transform head;
    private Transform cam;

    void Start()
    {
        Controller = GameObject.Find("Player").GetComponent<Controller>();
        cam = transform.GetChild(0);
        head = GameObject.Find("Player").transform.Find("body").Find("head");
        // Seeding rot from the player's rotation means the first Update builds the camera rotation
        // from those angles rather than from zero.
        rot = new Vector2(GameObject.Find("Player").transform.rotation.eulerAngles.x, GameObject.Find("Player").transform.rotation.eulerAngles.y);
    }

    void Update()
    {
        if (Controller.Player.Stats.gameState == GameStates.playing && !Controller.Player.Stats.questP.activeSelf)
        {
            // The lerp factor grows with the square root of the remaining distance. A 4 unit gap
            // at speed 50 gives 50*2*deltaTime. Lerp clamps factors above 1, so a large gap or a
            // slow frame puts the camera straight on the target.
            transform.position = Vector3.Lerp(transform.position, 
                (head.position + offset), 
                _camSpeed * Mathf.Pow(Vector3.Distance(transform.position, head.position + offset), 0.5f) * Time.deltaTime);
            
            // Mouse Y is negated so that moving the mouse up lowers pitch x, which tilts the view
            // upward. The two sensitivity values multiply, and rot is not clamped.
            rot = rot + _camSens * Controller.Player.Stats.sens * new Vector2(-Controller.Inputs.inputMouse.y, Controller.Inputs.inputMouse.x);
            transform.rotation = Quaternion.Euler(rot.x, rot.y, 0f);
        }
    }
}
