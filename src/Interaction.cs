/*
 * Handles the player's actions in the world while playing. Pressing F while a collectable is
 * within 1 unit along the camera's forward ray gathers an item, uses the rope, or harvests a
 * cherry bush. It also runs the torch: R toggles it while fuel remains, Torch burns fuel and
 * refuels from sticks, and TorchOn/TorchOff switch skybox, ambient light, fog and light strengths
 * between a bright and a dark preset. Two UI buttons craft a torch from a stick, or a rope from 10
 * roots and 2 flint. Start applies the dark preset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Interaction : MonoBehaviour
{
    private Controller Controller;
    
    public GameObject rope;
    public LayerMask collectableMask;
    
    public GameObject torch;

    public Material skyboxTorchOn;
    public Material skyboxTorchOff;

    public Light dirLight;
    public Light spotLight;

    public Button craft1;
    public Button craft2;

    public AudioSource torchOff;

    void Start()
    {
        Controller = GetComponent<Controller>();
        Controller.Player.torchOn = false;

        RenderSettings.skybox = skyboxTorchOff;
        RenderSettings.ambientLight = Color.black;
        RenderSettings.reflectionIntensity = 0f;
        RenderSettings.fog = true;
        RenderSettings.fogEndDistance = 20f;
        dirLight.intensity = 0.1f;
        spotLight.intensity = 0f;

        torch.SetActive(false);

        craft1.onClick.AddListener(Craft1);
        craft2.onClick.AddListener(Craft2);
    }

    void Update()
    {
        if (Controller.Player.Stats.gameState == GameStates.playing)
        {
            RaycastHit hit;
            // The ray only hits colliders on collectableMask within 1 unit, and it is cast before
            // the F key is checked.
            if (Physics.Raycast(Controller.Cam.transform.position,
                Controller.Cam.transform.forward, out hit, 1f, collectableMask) && Input.GetKeyDown(KeyCode.F))
            {
                if (hit.collider.tag == "ropeTrigger")
                {
                    if(Controller.Player.hasRope)
                    {
                        // The first use with a crafted rope sets inRope and shows the rope. Each
                        // later use moves the player to a fixed position at the top, but only
                        // while they are below y 31.
                        if (Controller.Player.inRope)
                        {
                            if (Controller.Player.gameObject.transform.position.y < 31f)
                            {
                                Controller.Player.gameObject.transform.position = new Vector3(22.5f, 32.3f, -3.7f);
                            }
                        }
                        else
                        {
                            Controller.Player.inRope = true;
                            rope.SetActive(true);
                        }
                    }
                }
                else
                {
                    // Any hit other than the rope trigger is expected to have its Collectable on
                    // the collider's parent.
                    Collectable collectable = hit.collider.transform.parent.GetComponent<Collectable>();
                    if (collectable.isCollectable)
                    {
                        // Roots, sticks and flint add to their counters, mushrooms and cherries
                        // add to hunger, and oil adds its value as torch fuel.
                        switch (collectable.item)
                        {
                            case Items.root:
                                Controller.Player.root += collectable.value;
                                break;
                            case Items.mushroom:
                                Controller.Player.hunger += collectable.value;
                                break;
                            case Items.cherry:
                                Controller.Player.hunger += collectable.value;
                                break;
                            case Items.stick:
                                Controller.Player.stick += collectable.value;
                                break;
                            case Items.oil:
                                Controller.Player.torch += collectable.value;
                                break;
                            case Items.flint:
                                Controller.Player.flint += collectable.value;
                                break;
                        }
                        collectable.Collect();
                    }
                    else if (collectable.item == Items.cherry)
                    {
                        // Collect set a cherry's value to 1, so harvesting the bush yields one
                        // stick before it is destroyed.
                        Controller.Player.stick += collectable.value;
                        collectable.Harvest();
                    }
                }

            }

            // R is also in Inputs.KeyReset, so the same press sets the Reset flags there too.
            if (Input.GetKeyDown(KeyCode.R) && Controller.Player.torch > 0f)
            {
                if (Controller.Player.torchOn)
                {
                    TorchOff();
                }
                else
                {
                    TorchOn();
                }
            }

            Torch();
        }
    }

    void FixedUpdate()
    {
        
    }

    public void Craft1()
    {
        Debug.Log("c2");
        // A stick is spent only when fuel is exactly 0; if any fuel is left, the torch is just
        // lit. For example, torch 0 with 3 sticks gives torch 30, sticks 2, then TorchOn.
        if (Controller.Player.torch == 0f && Controller.Player.stick >= 1)
        {
            Controller.Player.stick -= 1;
            Controller.Player.torch += 30f;
            Controller.Player.torchOn = true;
        }
        if (Controller.Player.torch > 0f)
        {
            TorchOn();
        }
    }

    public void Craft2()
    {
        Debug.Log("c2");
        // Both costs are checked before either is taken. The craft runs again whenever the costs
        // are met, even if hasRope is already true.
        if (Controller.Player.root >= 10 && Controller.Player.flint >= 2)
        {
            Controller.Player.root -= 10;
            Controller.Player.flint -= 2;
            Controller.Player.hasRope = true;
        }
    }

    /// <summary>
    /// Runs every playing frame. When a lit torch is at 0 fuel, one stick adds 30 fuel; with no
    /// sticks left the torch goes out.
    /// </summary>
    private void Torch()
    {
        if (Controller.Player.torch <= 0f && Controller.Player.torchOn)
        {
            if (Controller.Player.stick > 0)
            {
                Controller.Player.stick -= 1;
                Controller.Player.torch += 30f;
            }
            else
            {
                TorchOff();
            }
        }
        if(Controller.Player.torchOn)
        {
            // Fuel drops by one per real second while lit and is clamped to 0 to 100, so any fuel
            // above 100 is cut to 100 on the first lit frame.
            Controller.Player.torch = Mathf.Clamp(Controller.Player.torch - Time.deltaTime, 0f, 100f);
        }
    }

    public void TorchOn()
    {
        Controller.Player.torchOn = true;
        RenderSettings.skybox = skyboxTorchOn;
        RenderSettings.ambientLight = Color.grey / 2f;
        RenderSettings.reflectionIntensity = 0.8f;
        RenderSettings.fog = true;
        RenderSettings.fogEndDistance = 30f;
        dirLight.intensity = 0.5f;
        spotLight.intensity = 5f;

        torch.SetActive(true);
    }

    public void TorchOff()
    {
        Controller.Player.torchOn = false;
        RenderSettings.skybox = skyboxTorchOff;
        RenderSettings.ambientLight = Color.black;
        RenderSettings.reflectionIntensity = 0f;
        RenderSettings.fog = true;
        RenderSettings.fogEndDistance = 20f;
        dirLight.intensity = 0.1f;
        spotLight.intensity = 0f;

        // Stopping before Play restarts the torch-out sound from the beginning, even if it is
        // still playing.
        torchOff.Stop();
        torchOff.Play();

        torch.SetActive(false);
    }
}
