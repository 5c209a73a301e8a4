/*
 * Hub on the player object that gathers references to stats, input, camera, rigidbody, player and
 * the movement components, which other scripts read through it. Each physics step it reads input,
 * runs movement only while playing, then clears the key flags.
 */
using UnityEngine;

[SelectionBase]
public class Controller : MonoBehaviour
{
    [HideInInspector] public StatsMain Stats;
    [HideInInspector] public Inputs Inputs;
    [HideInInspector] public Rigidbody rb;
    [HideInInspector] public CamFollow Cam;
    [HideInInspector] public Player	Player;
    [HideInInspector] public VarStates States;
    [HideInInspector] public VarInputMove Move;
    [HideInInspector] public VarJump Jump;

    void VarSet()
    {
        Stats = GameObject.Find("Stats").GetComponent<StatsMain>();
        Inputs = GetComponent<Inputs>();
        Cam = GameObject.Find("Camera").GetComponent<CamFollow>();
        rb = GetComponent<Rigidbody>();
        Player = GetComponent<Player>();

        States = GetComponent<VarStates>();
        Move = GetComponent<VarInputMove>();
        Jump = GetComponent<VarJump>();
    }

    void Start()
    {
        VarSet();
    }

    void Update()
    {
        
    }

    void FixedUpdate()
    {
        Inputs.InputRead();
        if (Player.Stats.gameState == GameStates.playing)
        {
            Move.UpdateMove();
        }
        // InputEnd runs after UpdateMove, so the jump and sprint flags collected for this step are
        // used before they are cleared.
        Inputs.InputEnd();
    }
}
