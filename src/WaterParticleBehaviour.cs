/*
 * Turns water particles into rising gas that spreads on contact. When a normal particle touches a
 * gas particle, it starts a 0.05-second delayed coroutine, stored under the other particle's
 * object; ending contact first cancels it. If the delay completes and the other particle is still
 * gas, ApplyNegativeGravity flips gravity upward, adds a random impulse and recolors the material.
 * Half a second later it zeroes the velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterParticleBehaviour : MonoBehaviour
{

    public Color waterColor;
    public Color gasColor;

    public bool IsNegativeGravity { get; private set; }
    public float explosionForce = 1f;
    /// <summary>
    /// Pending conversions, one per touching gas particle, so OnCollisionExit2D can stop the
    /// matching coroutine.
    /// </summary>
    private Dictionary<GameObject, Coroutine> changeGravityCoroutines = new Dictionary<GameObject, Coroutine>();

    private void SwitchToGasShader()
    {
        Renderer renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            // Reading renderer.material gives this object its own material instance, so only this
            // particle's color changes.
            renderer.material.SetColor("_Color", gasColor);
        }
    }

    private void SwitchToWaterShader()
    {
        Renderer renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            renderer.material.SetColor("_Color", waterColor);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "WaterParticle")
        {
            WaterParticleBehaviour otherWaterParticle = collision.gameObject.GetComponent<WaterParticleBehaviour>();

            // Only a normal particle touching a gas one starts converting; gas-gas and
            // normal-normal contacts do nothing.
            if (otherWaterParticle != null && otherWaterParticle.IsNegativeGravity && !this.IsNegativeGravity)
            {   
                Coroutine coroutine = StartCoroutine(ApplyNegativeGravityWithDelay(collision.gameObject));
                changeGravityCoroutines.Add(collision.gameObject, coroutine);
            }
        }
    }

     private void OnCollisionExit2D(Collision2D collision)
    {
        // Leaving contact cancels the pending conversion and drops its entry, so the same pair can
        // start a new one on a later collision.
        if (collision.gameObject.tag == "WaterParticle" && changeGravityCoroutines.ContainsKey(collision.gameObject))
        {
            StopCoroutine(changeGravityCoroutines[collision.gameObject]);
            changeGravityCoroutines.Remove(collision.gameObject);
        }
    }

    public void ApplyNegativeGravity()
    {
        // Set first so later contacts treat this particle as gas and let it convert others.
        IsNegativeGravity = true;
        // Apply negative gravity and random force to rigidbody
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        if (rigidbody != null)
        {
            rigidbody.gravityScale = -0.2f; // Adjust this value for stronger/weaker ascent
            float randomX = Random.Range(-1f, 1f);
            float randomY = Random.Range(-1f, 1f);
            Vector2 randomDirection = new Vector2(randomX, randomY);
            // The direction is normalized, so the impulse strength comes from explosionForce
            // rather than from the random components.
            rigidbody.AddForce(randomDirection.normalized * explosionForce, ForceMode2D.Impulse);
        }

        SwitchToGasShader(); // Switch to smoke shader

         // Wait for some seconds then set Vector2.zero to velocity
        StartCoroutine(StopMovingAfterSeconds(0.5f));
    }

    public IEnumerator StopMovingAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        if (rigidbody != null)
        {
            // Only the burst velocity is cleared; gravityScale stays negative, so the particle
            // keeps drifting upward.
            rigidbody.velocity = Vector2.zero;
        }
    }

    IEnumerator ApplyNegativeGravityWithDelay(GameObject otherWaterParticle)
    {
        yield return new WaitForSeconds(0.05f); // Delay for 0.05 seconds
        
        WaterParticleBehaviour otherWaterParticleBehaviour = otherWaterParticle.GetComponent<WaterParticleBehaviour>();
        
        // Both states are rechecked after the delay because either particle may have changed in
        // the meantime, for example if this one was already converted by another neighbor.
        if (otherWaterParticleBehaviour != null && otherWaterParticleBehaviour.IsNegativeGravity && !this.IsNegativeGravity)
        {
            ApplyNegativeGravity();
        }
    }
}
