using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Spins the wheel, counts water particles entering its trigger, and completes the level once
/// waterThreshold is reached.
/// </summary>
public class WaterMill : MonoBehaviour
{
    public float rotationSpeed = 5f;
    public float speedIncreasePerParticle = 2f; // Rotational speed increase per water particle
    public float accelerationIncreasePerParticle = 0.1f; // Acceleration increase per water particle
    public int waterThreshold = 90; // Number of water objects required to complete the level

    public LevelCompletion levelCompletion;

    private int waterCount = 0;

    void Update()
    {
        transform.Rotate(0, 0, -rotationSpeed * Time.deltaTime); // Rotates the mill indefinitely
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("WaterParticle"))
        {
            waterCount++; // Increment water count

            // The increment itself grows, so speed rises faster with every particle: with the
            // defaults, 5 → 7.1 → 9.3.
            speedIncreasePerParticle += accelerationIncreasePerParticle;
            
            Destroy(other.gameObject); // Destroys the water particle on collision with the mill

            // Increase rotational speed
            rotationSpeed += speedIncreasePerParticle;

            // levelCompleted stops particles past the threshold from triggering completion again.
            if (waterCount >= waterThreshold && !levelCompletion.levelCompleted)
            {
                levelCompletion.TriggerCompletion();
            }
        }
    }
}
