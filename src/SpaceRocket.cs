/*
 * Runs a timed rocket-launch cutscene driven by one timer that grows every frame. camera_1 eases
 * upward and tilts, then hands over at 4.5 s to camera_2, which shakes once the fire starts. At
 * 10.5 s camera_3 takes over and climbs, while the big dust column rises and later stops emitting.
 * With time_delay 3.5, small dust appears at 5.5 s and fire and big dust at 8.5 s. At 8.8 s the
 * listed zombies are killed once and the rocket starts climbing. Start must run first to cache
 * transforms, the dust emission module and camera_2's rest position.
 */
using UnityEngine;

public class SpaceRocket : MonoBehaviour
{
    Transform trans;
    public GameObject WFXMR_GazFireBig;
    public GameObject CFXM3_SmokeColumn_White;
    public GameObject small_dust;
    public GameObject big_dust;
    Transform big_dust_trans;
    ParticleSystem big_dust_particle;
    ParticleSystem.EmissionModule big_dust_particle_emission;

    public GameObject Start_Fire;
    bool is_start_fire = false;
    bool is_kill_zombies = false;
    public GameObject[] zombies;
    public Transform winter_snow;

    public Camera camera_1;
    Transform camera_1_trans;
    public Camera camera_2;
    Transform camera_2_trans;
    public Camera camera_3;
    Transform camera_3_trans;

    public GameObject background_skybox;

    private Vector3 originalPos;
    /// <summary>
    /// Seconds of cutscene elapsed; every threshold in Update is compared against this value.
    /// </summary>
    float timer = 0f;
    float time_delay = 3.5f;
    /// <summary>
    /// Remaining shake time, reduced by deltaTime times decreaseFactor; with decreaseFactor 1 the
    /// camera shakes for 4 s after the fire starts, within a radius of shakeAmount.
    /// </summary>
    float shake = 4f;
    float shakeAmount = 0.2f;
    public float decreaseFactor = 1f;

    void Start()
    {
        trans = transform;
        background_skybox.SetActive(true);
        if (winter_snow != null)
        {
            // Detached from its parent so later movement of that parent no longer carries it.
            winter_snow.parent = null;
        }
        camera_1.enabled = true;
        camera_1_trans = camera_1.transform;
        camera_2_trans = camera_2.transform;
        camera_3_trans = camera_3.transform;
        big_dust_trans = big_dust.transform;
        big_dust_particle = big_dust.GetComponent<ParticleSystem>();
        big_dust_particle_emission = big_dust_particle.emission;

        // Any quality value not listed keeps the emission rate already set on the particle system.
        switch (Main.GraphicsQuality)
        {
            case GFX.LOW:
                big_dust_particle_emission.rate = 10f;
                break;

            case GFX.HIGH:
                big_dust_particle_emission.rate = 15f;
                break;

            case GFX.ULTRA:
                big_dust_particle_emission.rate = 30f;
                break;

        }
        // Captured before any shaking, so the camera can snap back here once the shake runs out.
        originalPos = camera_2_trans.localPosition;

        foreach (GameObject zombie in zombies)
        {
            zombie.SetActive(true);
        }
    }

    void Update()
    {
        if (camera_1.enabled)
        {
            Vector3 c1_pos = camera_1_trans.position;
            // Lerp with t = deltaTime/3 eases the camera a small fraction of the remaining
            // distance each frame, about 0.6 percent per frame at 60 fps, so it approaches y 19
            // and pitch 15 without reaching them exactly.
            c1_pos.y = Mathf.Lerp(camera_1_trans.position.y, 19f, Time.deltaTime / 3f);
            camera_1_trans.position = c1_pos;
            camera_1_trans.rotation = Quaternion.Euler(Mathf.Lerp(camera_1_trans.rotation.eulerAngles.x, 15f, Time.deltaTime / 3f), 0f, 0f);
        }

        // This fires once, because camera_1 is disabled here and the condition needs it enabled.
        if (timer > 4.5f && camera_1.enabled && (!camera_2.enabled))
        {
            camera_1.enabled = false;
            camera_2.enabled = true;
        }

        // Shaking needs both the started fire and an active camera_2. After the shake runs out,
        // the rest position is reapplied every frame.
        if(is_start_fire)
            if(camera_2.enabled)
                if (shake > 0)
                {
                    camera_2_trans.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
                    shake -= Time.deltaTime * decreaseFactor;
                }
                else
                {
                    shake = 0.0f;
                    camera_2_trans.localPosition = originalPos;
                }

        if (timer > 10.5f && !camera_3.enabled)
        {
            camera_2.enabled = false;
            camera_3.enabled = true;            
        }

        if (camera_3.enabled)
        {
            Vector3 c3_pos = camera_3_trans.position;
            c3_pos.y = Mathf.Lerp(camera_3_trans.position.y, 75f, Time.deltaTime / 3f);
            camera_3_trans.position = c3_pos;

            // The dust rises at 3 units per second and stops once it reaches y 35.
            if (big_dust_trans.position.y < 35)
            {
                big_dust_trans.Translate(Vector3.up * Time.deltaTime * 3f, Space.World);
            }

            // After 22 s emission is switched off once, so particles already emitted can finish on
            // their own.
            if(timer > 22f)
                if (big_dust_particle_emission.enabled)
                {
                    big_dust_particle_emission.enabled = false;
                }
        }

        if (timer > 2f + time_delay)
        {
            if (!small_dust.activeSelf)
            {
                small_dust.SetActive(true);
            }
        }

        if (!is_start_fire)
        {
            if (timer > 5f + time_delay)
            {
                is_start_fire = true;
                WFXMR_GazFireBig.SetActive(true);
                Start_Fire.SetActive(true);
                big_dust.SetActive(true);
            }
        }

        if (!is_kill_zombies)
        {
            // The flag makes this a single pass. If CarController.I is null at that moment, no
            // zombie is killed and the pass is not retried.
            if (timer > 5.3f + time_delay)
            {
                is_kill_zombies = true;
                foreach (GameObject zombie in zombies)
                {
                    if (CarController.I != null)
                    {
                        CarController.I.KillZombie(DamageType.DynamicObject, zombie);
                    }                    
                }
            }
        }

        if (timer > 5.3f + time_delay)
        {
            // Climb speed grows with time: 5 + 8.8/4 = 7.2 units per second at 8.8 s, and 10 units
            // per second at 20 s.
            trans.Translate(Vector3.up * Time.deltaTime * (5f + (timer / 4f)), Space.World);
        }
            
        // The timer advances after all checks, so each threshold is tested against the previous
        // frame's total.
        timer += Time.deltaTime;
    }
}
