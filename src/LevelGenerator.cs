/*
 * Builds the endless slope ahead of the player. Each frame it may append one section, picked by
 * difficulty-tier weights, at the end of the last one, and may destroy the oldest tracked object.
 * existingSections is a first-in first-out queue that GameManager also fills with drones and
 * obstacles, so everything is removed in spawn order once it is more than 25 units from the
 * player. Every 30 seconds the tier weights shift from easy toward medium and hard.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
// Array with prefabs
    public float easyProbabilityWeigth;
    public float mediumProbabilityWeigth;
    public float hardProbabilityWeigth;
    public LevelSection[] easySectionPrefabs;
    public LevelSection[] mediumSectionPrefabs;
    public LevelSection[] hardSectionPrefabs;
    public Camera m_camera;
    public PlayerController player;
    public LevelSection startSection;
    
    public Queue<Transform> existingSections;

    public LevelSection lastLevelSection;
    private float timer;



    
    // Start is called before the first frame update
    void Start()
    {
        existingSections = new Queue<Transform>();
        timer = 0;

        // The start section sits at (0, -2) tilted -30 degrees, the same slope angle GameManager
        // and the obstacles use for spawning.
        LevelSection f = Instantiate(startSection, new Vector3(0, -2, 0), new Quaternion() { eulerAngles = new Vector3(0, 0, -30)});
        existingSections.Enqueue(f.transform);

        lastLevelSection = f;
    }

    // Update is called once per frame
    void Update()
    {

        if (soonInCamera(lastLevelSection))
        {
            generateNewSection();
        }
        
        
        // Only the head of the queue is checked, so at most one object goes per frame, and a head
        // still within 25 units holds back everything queued after it.
        if (farAwayFromPlayer(existingSections.Peek()))
        {
            Destroy(existingSections.Dequeue().gameObject);

        }

        if (timer >= 30)
        {
            // Example: easy 1, medium 0.5 and hard 0 become 0.5, 0.75 and 0.5 after 30 seconds,
            // and 0, 1 and 1 after 60.
            changeEasyWeight(-0.5f);
            changeMediumWeight(0.25f);
            changeHardWeight(0.5f);
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
    
    
    

    public bool soonInCamera(LevelSection sect)
    {
        Vector3 viewportPos = m_camera.WorldToViewportPoint(sect.transform.position);
        
        // True while the last section's position is not right of the viewport's right edge, or not
        // below its bottom edge.
        if (viewportPos.x <= 1 || viewportPos.y >= 0)
        {
            return true;
        }
        return false;
        
    }

    public bool farAwayFromPlayer(Transform sect)
    {
        if (Vector3.Distance(sect.transform.position, player.transform.position) > 25)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void generateNewSection()
    {
        LevelSection targeted;

        targeted = pickRandomLevel();

        float lastLength = lastLevelSection.lenghtOfSection/2;
        float targetedLength = targeted.lenghtOfSection/2;

        // Places the new section 10.243 units along the last section's local x axis with the same
        // rotation; from the start section this is about (8.87, -7.12).
        var pos = lastLevelSection.transform.TransformPoint(Vector3.right * 10.243f);

        LevelSection instantiatedObject = Instantiate(targeted, pos, lastLevelSection.transform.rotation);
        existingSections.Enqueue(instantiatedObject.transform);

        lastLevelSection = instantiatedObject;

    }


    public LevelSection pickRandomLevel()
    {
        int easyLength = easySectionPrefabs.Length;
        // Each tier's weight is multiplied by its prefab count, so every prefab in a tier has the
        // same chance: easy 1 × 4, medium 0.5 × 2 and hard 0 give a total of 5 and an 80 percent
        // easy pick.
        float easyWeight = easyProbabilityWeigth * easyLength;

        int mediumLength = mediumSectionPrefabs.Length;
        float mediumWeight = mediumProbabilityWeigth * mediumLength;

        int hardLength = hardSectionPrefabs.Length;
        float hardWeight = hardProbabilityWeigth * hardLength;

        float totalWeight = (easyWeight + mediumWeight + hardWeight);

        // The draw lies between 0 and totalWeight inclusive.
        float randomProb = Random.Range(0, totalWeight);
        
        if (randomProb <= easyWeight)
        {
            return (easySectionPrefabs[Random.Range(0, easySectionPrefabs.Length)]);
        } else if (randomProb <= (easyWeight + mediumWeight))
        {
            return (mediumSectionPrefabs[Random.Range(0, mediumSectionPrefabs.Length)]);
        }
        else
        {
            return (hardSectionPrefabs[Random.Range(0, hardSectionPrefabs.Length)]);
        }
        
        
        
    }


    public void changeEasyWeight(float amount)
    {
        float newWeight = makeValidWeigthAmount(easyProbabilityWeigth + amount);
        
        // Skips the change if it would leave all three weights at zero, keeping a positive tier
        // weight for pickRandomLevel; the other two methods do the same check.
        if (newWeight == 0 && mediumProbabilityWeigth == 0 && hardProbabilityWeigth == 0)
        {
            return;
        }
        else
        {
            easyProbabilityWeigth = newWeight;
        }
        
    }
    
    public void changeMediumWeight(float amount)
    {
        float newWeight = makeValidWeigthAmount(mediumProbabilityWeigth + amount);        
        if (newWeight == 0 && easyProbabilityWeigth == 0 && hardProbabilityWeigth == 0)
        {
            return;
        }
        else
        {
            mediumProbabilityWeigth = newWeight;
        }
    }
    
    public void changeHardWeight(float amount)
    {
        float newWeight = makeValidWeigthAmount(hardProbabilityWeigth + amount);
        if (newWeight == 0 && easyProbabilityWeigth == 0 && mediumProbabilityWeigth == 0)
        {
            return;
        }
        else
        {
            hardProbabilityWeigth = newWeight;
        }
    }


    public float makeValidWeigthAmount(float weight)
    {
        if (weight < 0)
        {
            weight = 0;
        }

        return weight;
    }


}
