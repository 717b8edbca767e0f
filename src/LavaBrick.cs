/*
 * Gives negative gravity through WaterParticleBehaviour to water particles that stay inside this
 * trigger for gravityChangeTime seconds. Each entering particle gets its own timer coroutine,
 * stored by GameObject. Leaving the trigger early stops that coroutine, and a timer that finishes
 * removes its own entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LavaBrick : MonoBehaviour
{
    public float gravityChangeTime = 2f; // Time after which gravity is changed
    public float newGravityScale = -0.2f; // New gravity scale

    private Dictionary<GameObject, Coroutine> gravityCoroutines = new Dictionary<GameObject, Coroutine>();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "WaterParticle") // Water particles carry the tag "WaterParticle"
        {
            // With the defaults, a particle must stay inside for 2 seconds; exiting after 1.5
            // seconds cancels the change.
            Coroutine gravityCoroutine = StartCoroutine(ChangeGravity(collision.gameObject));
            gravityCoroutines.Add(collision.gameObject, gravityCoroutine);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "WaterParticle")
        {
            if (gravityCoroutines.ContainsKey(collision.gameObject))
            {
                StopCoroutine(gravityCoroutines[collision.gameObject]);
                gravityCoroutines.Remove(collision.gameObject);
            }
        }
    }

    private IEnumerator ChangeGravity(GameObject waterParticle)
    {
        yield return new WaitForSeconds(gravityChangeTime); // Wait before changing gravity

        // The particle may have been destroyed during the wait, which Unity's null comparison
        // catches.
        if (waterParticle != null)
        {
            WaterParticleBehaviour waterParticleScript = waterParticle.GetComponent<WaterParticleBehaviour>();
            if (waterParticleScript != null)
            {
                waterParticleScript.ApplyNegativeGravity(); // Call method to change gravity
            }
        }
        // Remove the completed coroutine from the dictionary
        gravityCoroutines.Remove(waterParticle);
    }
}
