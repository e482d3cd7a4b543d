/*
 * One hair tuft sprite owned by a Folicle. Init stores its rest pose, size and base colour. Each
 * frame it either simulates a fall begun by BreakAndFall, or plays the grow animation and eases
 * its angle toward targetAngle, which Comb sets from the tool's drag. The drawn colour is hairCol
 * times baseCol; ApplyColour blends hairCol toward a dye and CleanTuft resets it.
 */
using UnityEngine;

public class Tuft : MonoBehaviour {

    /// <summary>
    /// World units per second squared, pulling falling tufts down.
    /// </summary>
    public const float hairFallGravity = -3.0f;
    public const float ANGLE_SMOOTH = 0.05f;
    public const float dyeRate = 0.05f;

    public GameObject tuftSprite;
    public float size;
    Color baseCol;
    public Color hairCol = Color.white;
    public Folicle parentFolicle;
    public int index; // Index of the tuft in the parent folicals list
    public bool cut;
    public bool falling;
    public Vector3 vel;
    public float angle;
    public float fallAngVel;
    public Vector3 baseLocalPosition;
    public Quaternion baseLocalRotation;
    public Quaternion baseRotation;

    // Grow Anim
    public AnimationCurve growAnim;
    public float animDuration;
    float animTime;
    bool growing;

    // Angular lerp stuff
    public float currentAngle;
    public float targetAngle;
    public float angVel;
    public float angleLerp;

    // Comb
    public float combLerp = 0.1f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (falling)
        {
            // Gravity
            vel.y += Tuft.hairFallGravity * Time.deltaTime;
            transform.position += vel * Time.deltaTime;

            angle += fallAngVel * Time.deltaTime;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            if (transform.position.y < -3.0f)
            {
                TurnOff();
            }
        }
        else
        {
            // Update grow anim
            if (growing)
            {
                // Unscaled time keeps the grow animation running while the time scale is zero.
                // With animDuration 0.5, at 0.25 s the curve is sampled at 0.5; at the end the
                // scale snaps to exactly size.
                animTime += Time.unscaledDeltaTime;
                if (animTime >= animDuration)
                {
                    tuftSprite.transform.localScale = Vector3.one * size;
                    growing = false;
                }
                else
                {
                    float val = growAnim.Evaluate(animTime / animDuration) * size;
                    tuftSprite.transform.localScale = new Vector3(val, val, val);
                }
            }

            // Lerp tuft to targetAngle
            UpdateAngle();
        }
    }

    public void Init (float newSize, Color newBaseCol, Folicle newParent, int idx)
    {
        parentFolicle = newParent;
        index = idx;
        baseLocalPosition = transform.localPosition;
        baseLocalRotation = transform.localRotation;
        baseRotation = transform.rotation;

        size = newSize;
        baseCol = newBaseCol;

        tuftSprite.GetComponent<SpriteRenderer>().sprite = HairManager.sInst.GetWoolSprite(size);
        // Larger tufts draw on top: size 0.8 gives order 16, and size 0.5 gives 10.
        tuftSprite.GetComponent<SpriteRenderer>().sortingOrder = (int)(size * 20);

        tuftSprite.transform.localScale = new Vector3(size, size, size);
        tuftSprite.GetComponent<FlatSprite>().SetRotation(Random.Range(0.0f, 360.0f));
        UpdateHairColour();
    }

    public void ResetTuft()
    {
        // The target equals the current angle, so the tuft starts still at a small random tilt.
        currentAngle = Random.Range(-10.0f, 10.0f);
        targetAngle = currentAngle;
        UpdateAngle();
        CleanTuft();
    }

    void UpdateAngle()
    {
        // Uses a smooth time of 0.05 s and a speed cap of 1000 degrees per second; the result is
        // applied on top of the world rotation captured in Init.
        currentAngle = Mathf.SmoothDampAngle(currentAngle, targetAngle, ref angVel, ANGLE_SMOOTH, 1000.0f);
        transform.rotation = Quaternion.AngleAxis(currentAngle, Vector3.forward) * baseRotation;
    }

    void UpdateHairColour()
    {
        tuftSprite.GetComponent<Renderer>().material.color = hairCol * baseCol;
    }

    public void MarkCut(bool cut)
    {        
        // Only the sprite's collider changes, so a cut tuft stops taking tool hits; the cut field
        // is left as it is.
        tuftSprite.GetComponent<CircleCollider2D>().enabled = !cut;
    }

    public void TurnOff()
    {
        falling = false;
        growing = false;
        gameObject.SetActive(false);
    }

    public void BreakAndFall()
    {
        // Reparenting to the floor detaches the tuft from the head. The launch points within 60
        // degrees of up at a speed of 0.5 to 1.5, and the spin is 60 to 300 degrees per second,
        // with its sign picked by Random.Range(0, 2), which gives 0 or 1.
        transform.parent = ToolManager.sInst.barbersFloor;
        // Set initial vel (y + randx)
        vel = Quaternion.AngleAxis(Random.Range(-60.0f, 60.0f), Vector3.forward) * Vector3.up * Random.Range(0.5f, 1.5f);
        fallAngVel = Random.Range(60.0f, 300.0f);
        if (Random.Range(0, 2) == 0)
            fallAngVel = -fallAngVel;
        falling = true;
    }

    public void RestoreStartSetup(Color col)
    {        
        transform.localPosition = baseLocalPosition;
        transform.localRotation = baseLocalRotation;

        gameObject.SetActive(true);
        MarkCut(false);
        hairCol = col;
        UpdateHairColour();
        falling = false;

        // Grow Anim
        growing = true;
        animTime = 0.0f;
    }

    public void Comb()
    {
        // Cancel jitter
        if (ToolManager.sInst.lastDragDir.sqrMagnitude < 0.0003f)
            return;


        // Set target angle
        float angle = Mathf.Atan2(ToolManager.sInst.lastDragDir.y, ToolManager.sInst.lastDragDir.x) * Mathf.Rad2Deg;
        // Subtracting 90 makes an upward drag aim at 0 degrees and a rightward one at -90.
        angle -= 90.0f;

        // Faster drags turn the tuft further: a per-frame drag of 0.05 moves halfway to the drag
        // angle, and 0.1 or more reaches it.
        float lerp = Mathf.Clamp01(ToolManager.sInst.lastDragDir.magnitude * 10);

        targetAngle = Mathf.LerpAngle(targetAngle, angle, lerp);
        parentFolicle.AddWobble(10.0f);

        // Clamp between root and neighbours
        parentFolicle.ClampAngles();
    }

    public void ApplyColour(Color dyeColour)
    {
        // Each call moves 5% of the way: white dyed toward pure red has green and blue at 0.95
        // after one call.
        hairCol = Color.Lerp(hairCol, dyeColour, dyeRate);
        parentFolicle.AddWobble(4.0f);
        UpdateHairColour();
    }

    public void CleanTuft()
    {
        hairCol = baseCol;
        UpdateHairColour();
    }
}
