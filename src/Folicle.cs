/*
 * Builds and animates one hair strand as a chain of six Tuft objects, each parented to the one
 * before so turning a tuft carries those above it. folicleLength counts the grown tufts from the
 * root; cutting lowers it, GrowHair raises it one tuft at a time up to six, and a reset grows all
 * six then trims back to four. ClampAngles keeps the tufts' target angles within a bounded curve,
 * and a decaying sine wobble on the base angle makes the strand sway after a reset or AddWobble.
 */
using UnityEngine;

public class Folicle : MonoBehaviour {
	public const float baseHairSegmentScale = 30f;
	
	public const float MAX_CURVE_ANGLE = 45f;
	public const float MAX_TOTAL_CURVE_ANGLE = 60f;
	
	int numTufts = 6;
	int numStartingTufts = 4;
	
	GameObject [] tuftObjs;
	Tuft[] tufts;
	
	public float size = 1;
	public float lengthScale =1;
	
	public AnimationCurve hair_Shape;
	
	public Color base_Colour = Color.white;
	public Color currentColour = Color.white;

	int folicleLength;
	
	private const float folicleWobbleFalloffRate = 1.4f;
	private const float folicleWobbleMax = 2f;
	
	public float cutFXRate = 50f;
	
	public float folicleWobble;
	public float wobblePhase;
	
	void Start () {
		wobblePhase = Random.Range(4f, 12f);
	}
	
	void Update () {
		WobbleUpdate();
	}
	
	public void GenerateFolicle()
	{
		tuftObjs = new GameObject[numTufts];
		tufts = new Tuft[numTufts];
		
		// Strands nearer the centre are larger: x = 0.4 gives size 0.8.
		size = 1 - Mathf.Abs(transform.position.x) * 0.5f;
		transform.localScale = new Vector3(size, size, size);
		
		for( int i = 0; i < numTufts; i++ )
		{
			tuftObjs[i] = GameObject.Instantiate(HairManager.sInst.tuftPrefab);
			tufts[i] = tuftObjs[i].GetComponent<Tuft>();
			
			tuftObjs[i].transform.parent = i == 0 ? transform : tuftObjs[i-1].transform;
	
			var shapeMultiplier = hair_Shape.Evaluate((float)i/numTufts);
			shapeMultiplier += 1f/numTufts * 0.99f; //due to the clipping function, if you don't offset by one, you can't cut all the tufts. 
				
			// Each tuft sits above its parent by the parent's size times 30 times lengthScale.
			Vector3 position = i == 0 ? Vector3.zero : Vector3.up * tuftObjs[i-1].GetComponent<Tuft>().size * baseHairSegmentScale * lengthScale;
		
			tuftObjs[i].transform.localRotation = Quaternion.identity;
			tuftObjs[i].transform.localPosition = position;
			tuftObjs[i].transform.localScale = Vector3.one;
			
			tufts[i].Init(shapeMultiplier, base_Colour, this, i);
		}

		// Starts with four grown tufts, turning off tuft index 4.
		tufts[numStartingTufts].TurnOff();
		folicleLength = numStartingTufts;
	}
	
	public void ResetFolicle()
	{
		for( int i = 0; i < numTufts; i++ )
		{
			tufts[i].ResetTuft();
		}

		// GrowHair returns false once all six are grown, ending the loop.
		while( GrowHair() ) {}
		
		tufts[numStartingTufts].TurnOff();
		folicleLength = numStartingTufts;	
	
		CleanFolicle();
		
		folicleWobble = folicleWobbleMax;
	}
	
	public bool ChopHair(int idx, bool clipper)
	{
		//must clip from the last one.
		if ( !clipper )
		{
			// Scissors cut only the outermost grown tuft and never the root; the clipper may cut
			// any grown tuft. E.g. with length 4, scissors accept index 3 only, while the clipper
			// at index 1 marks tufts 1 to 3 cut and leaves length 1.
			if ( idx != folicleLength-1 || idx == 0 )
				return false;
		}
			
		if ( idx >= folicleLength )
			return false;
		
		ToolManager.sInst.SetCutColour(tufts[idx].hairCol);
		
		for(int i = idx; i < folicleLength; i++ )
		{
			tufts[i].MarkCut(true);
			ToolManager.sInst.SetCutRate(cutFXRate);
		}
		
		// explicitly request that this segment breaks and falls
		tufts[idx].BreakAndFall();
		
		//store the length of the folicle.
		folicleLength = idx;
		return true;
	}
	
	public bool GrowHair()
	{
		if( folicleLength < numTufts )
		{
			if( folicleLength == 0 )
			{
				currentColour = Color.white;
			}
			
			// A regrown tuft is reparented to its predecessor and takes currentColour, reset to
			// white when growing from bare; tufts beyond it are hidden.
			tuftObjs[folicleLength].transform.parent = folicleLength == 0 ? transform : tuftObjs[folicleLength-1].transform;
			
			tufts[folicleLength].RestoreStartSetup(currentColour);

			for( int i = folicleLength+1; i < numTufts; i++ )
			{
				tuftObjs[i].SetActive(false);
			}
			
			folicleLength++;

			return true;
		}
		
		return false;
	}
	
	public bool CombHair(int index)
	{
		tufts[index].Comb();
		return true;
	}
	

	public void ClampAngles()
	{
		//clamp global angles. 
		if ( Mathf.Abs(Mathf.DeltaAngle(tufts[0].targetAngle, tufts[numTufts-1].targetAngle))  > MAX_TOTAL_CURVE_ANGLE )
		{
			// If base and tip differ by more than 60 degrees, they are recentred on their midpoint
			// 30 degrees either side; e.g. base 0 and tip 100 become 20 and 80.
			var deltaDir = Mathf.DeltaAngle(tufts[0].targetAngle, tufts[numTufts-1].targetAngle);
			var midAngle = tufts[0].targetAngle + Mathf.DeltaAngle(tufts[0].targetAngle, tufts[numTufts-1].targetAngle)*0.5f;
			var clampAngle = baseHairSegmentScale;
			
			if ( deltaDir < 0 )
				clampAngle *= -1;
			
			tufts[0].targetAngle = midAngle - clampAngle;
			tufts[numTufts-1].targetAngle = midAngle + clampAngle;
		}
		
		//clamp individual tuft angles. 
		for(int i = 1; i < numTufts-1; i++ )
		{
			// Uses i/(numTufts-1), so the inner tufts reach 1/5 to 4/5 of the way toward the last
			// tuft's angle, in even steps.
			float lerp = (float)i / (numTufts - 1);
			tufts[i].targetAngle = Mathf.LerpAngle( tufts[0].targetAngle, tufts[numTufts-1].targetAngle, lerp );
		}
	}
	
	public void AddWobble(float amount)
	{
		// Wobble grows with frame time and is capped at 2.
		folicleWobble += amount * Time.deltaTime;
		if ( folicleWobble > folicleWobbleMax )
			folicleWobble = folicleWobbleMax;
	}
	
	private void WobbleUpdate()
	{
		if( folicleWobble > 0 )
		{
			//roll the base light back and forth
			tufts[0].targetAngle += Mathf.Sin(Time.unscaledTime * wobblePhase ) * folicleWobble ;
	
			folicleWobble -= folicleWobbleFalloffRate * Time.deltaTime;
			
			if ( folicleWobble < 0)
				folicleWobble = 0;
		}
	}
	
	public void CleanFolicle()
	{
		foreach( var tuft in tufts )
		{
			tuft.CleanTuft();
		}
	}
}
