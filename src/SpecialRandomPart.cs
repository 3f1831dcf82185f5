/*
 * Moves each assigned ramp back along world z by an amount chosen from RazlomDifficulty: 4 units
 * for normal, 7 for big, and none for zero.
 */
using UnityEngine;

public class SpecialRandomPart : MonoBehaviour
{
    public Transform[] tramplins_for_move;
    public Collider[] zombies_respawn_area;

    public void MoveTramplins(RazlomDifficulty difficulty)
    {
        foreach(Transform tramplin in tramplins_for_move)
        {
            // Null entries are skipped, and zero difficulty leaves every ramp untouched.
            if ((tramplin != null) && (difficulty != RazlomDifficulty.zero))
            {
                // Each handled ramp is deactivated, moved, then reactivated, so it ends active
                // even if it was inactive before.
                tramplin.gameObject.SetActive(false);
                Vector3 t_pos = tramplin.position;
                if (difficulty == RazlomDifficulty.normal)
                {
                    // For example, a ramp at z 100 ends at 96; calling again shifts it by a
                    // further 4.
                    t_pos.z -= 4f;
                }
                else if (difficulty == RazlomDifficulty.big)
                {
                    t_pos.z -= 7f;
                }

                tramplin.position = t_pos;
                tramplin.gameObject.SetActive(true);
            }
        }
    }

}
