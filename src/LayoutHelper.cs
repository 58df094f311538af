/*
 * Each frame, places 21 major lines at depths 0, 5, ..., 100 and four hash marks inside each
 * 5-unit span at four widths across the field.
 */
using UnityEngine;

public class LayoutHelper : MonoBehaviour{
	public SpriteRenderer[] majorLines;
	public SpriteRenderer[] hashMarksL;
	public SpriteRenderer[] hashMarksML;
	public SpriteRenderer[] hashMarksMR;
	public SpriteRenderer[] hashMarksR;
	public float fieldWidth = 53.5f;
	public float hashWidth = 0.6096f;
	public float hashHeight = 0.1016f;
	public float hashCenterOffset = 2.8194f;
	public bool use3DPositions = true;

	void Update(){
		updateHashMarks();
	}
	/// <summary>
	/// Depth goes on z when use3DPositions is set, laying the field in the XZ plane, and on y
	/// otherwise.
	/// </summary>
	Vector3 getPos(float depth, float wid){
		if (use3DPositions){
			return new Vector3(wid,0,depth);
		}else{
			return new Vector3(wid,depth,0);
		}
	}
	void updateHashMarks(){
		// c counts hash rows over all spans, so each hash array needs 80 entries and majorLines
		// needs 21.
		int c=0;
		float halfWid = fieldWidth*0.5f;

		for(int n=0;n<20;n++){
			majorLines[n].transform.position = getPos(n*5.0f,0);
			for (int d=1;d<=4;d++){
				float dep= (n*5.0f)+d;
				// With fieldWidth 53.5 the outer marks sit at ±26.1404 and the middle pair at
				// ±3.1242.
				hashMarksL[c].transform.position = getPos(dep,-(halfWid-hashWidth));
				hashMarksML[c].transform.position =  getPos(dep,-(hashCenterOffset + hashWidth*0.5f));
				hashMarksMR[c].transform.position =  getPos(dep,hashCenterOffset + hashWidth*0.5f);
				hashMarksR[c].transform.position = getPos(dep,(halfWid-hashWidth));
				c++;
			}
		}
		majorLines[20].transform.position = getPos(100,0);
	}
}
