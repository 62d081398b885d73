/*
 * Builds a net of spring-linked anchors and draws it with a LineRenderer. Awake spawns width by
 * height copies of the anchor prefab as children. They sit on a grid centred on this object and
 * turned by its z rotation. Each is linked to its left and lower neighbour with a SpringJoint2D,
 * and the four corners are pinned as kinematic. DrawLine threads one line through every anchor
 * twice, once row by row and once column by column. LateUpdate repeats it while a renderer here is
 * visible, and OnDrawGizmos outlines the net's area in the editor.
 */
using UnityEngine;

public class FishnetScript : MonoBehaviour {
	public GameObject anchor;
	private Transform[] anchorList;
	private LineRenderer lineRenderer;

	public int width = 10;
	public int height = 10;
	public float distance = 0.5f;
	public float spring = 0.3f;
	public float dampingRatio = 0.5f;
	public float frequency = 2f;

	private bool isVisible;

	void Awake () {
		// Sized for two entries per anchor, but only the first width*height slots are filled, in
		// row-major order at index j*width+i.
		anchorList = new Transform[width*height*2];
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.SetVertexCount(width*height*2);

		float angle = transform.eulerAngles.z * Mathf.Deg2Rad;

		for(int j=0;j<height;j++){
			for(int i=0;i<width;i++){
				// The offsets dx = i*d-(width-1)*d/2 and dy = j*d-(height-1)*d/2 are rotated by
				// angle about the centre. For width 10 and distance 0.5 at angle 0, anchor (0,0)
				// sits 2.25 left of and 2.25 below the centre.
				Vector3 pos = new Vector3(
					transform.position.x-((width-1)*0.5f*distance-i*distance)*Mathf.Cos(angle)+((height-1)*0.5f*distance-j*distance)*Mathf.Sin(angle),
					transform.position.y-((height-1)*0.5f*distance-j*distance)*Mathf.Cos(angle)-((width-1)*0.5f*distance-i*distance)*Mathf.Sin(angle)
				);
				GameObject a = (GameObject)Instantiate(anchor, pos, Quaternion.identity);
				a.transform.parent = transform;
				anchorList[j*width+i] = a.transform;

				// Only the left and lower neighbours are linked; both already exist because rows
				// fill from j=0 and columns from i=0, so each pair gets one joint. The prefab
				// needs a Rigidbody2D for connectedBody and isKinematic, and the rest length comes
				// from spring, not distance.
				if(i>0){
					SpringJoint2D joint1 = a.AddComponent<SpringJoint2D>();
					joint1.connectedBody = anchorList[width*j+i-1].rigidbody2D;
					joint1.distance = spring;
					joint1.dampingRatio = dampingRatio;
					joint1.frequency = frequency;
				}
				if(j>0){
					SpringJoint2D joint2 = a.AddComponent<SpringJoint2D>();
					joint2.connectedBody = anchorList[width*(j-1)+i].rigidbody2D;
					joint2.distance = spring;
					joint2.dampingRatio = dampingRatio;
					joint2.frequency = frequency;
				}

				if((i==0&&j==0)||(i==width-1&&j==height-1)||(i==0&&j==height-1)||(i==width-1&&j==0)){
					a.rigidbody2D.isKinematic = true;
				}
			}
		}

		DrawLine();
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.white;

		float angle = transform.eulerAngles.z * Mathf.Deg2Rad;
		// The corners lie a full width*distance by height*distance apart, half a spacing beyond
		// the outer anchors. For width 10 and distance 0.5 the outline is 5 wide while the anchors
		// span 4.5. p1 to p4 are top-left, top-right, bottom-left and bottom-right.
		Vector3 p1 = new Vector3(transform.position.x-width*0.5f*distance*Mathf.Cos(angle)-height*0.5f*distance*Mathf.Sin(angle),transform.position.y+height*0.5f*distance*Mathf.Cos(angle)-width*0.5f*distance*Mathf.Sin(angle));
		Vector3 p2 = new Vector3(transform.position.x+width*0.5f*distance*Mathf.Cos(angle)-height*0.5f*distance*Mathf.Sin(angle),transform.position.y+height*0.5f*distance*Mathf.Cos(angle)+width*0.5f*distance*Mathf.Sin(angle));
		Vector3 p3 = new Vector3(transform.position.x-width*0.5f*distance*Mathf.Cos(angle)+height*0.5f*distance*Mathf.Sin(angle),transform.position.y-height*0.5f*distance*Mathf.Cos(angle)-width*0.5f*distance*Mathf.Sin(angle));
		Vector3 p4 = new Vector3(transform.position.x+width*0.5f*distance*Mathf.Cos(angle)+height*0.5f*distance*Mathf.Sin(angle),transform.position.y-height*0.5f*distance*Mathf.Cos(angle)+width*0.5f*distance*Mathf.Sin(angle));

		Gizmos.DrawLine(p1,p2);
		Gizmos.DrawLine(p1,p3);
		Gizmos.DrawLine(p2,p4);
		Gizmos.DrawLine(p3,p4);
	}

	void LateUpdate () {
		if(isVisible){
			DrawLine();
		}
	}
	void DrawLine () {
		bool turnUp = false;
		bool turnLeft = false;
		int x=0,y=0;
		int numPoints = 0;
		// The row pass zigzags along each row, flipping direction at the ends. Its last step
		// leaves y at height and x on the side where the last row ended, with turnUp true when
		// that is the right side.
		while(numPoints < width*height){
			Transform a = anchorList[y*width+x];
			lineRenderer.SetPosition(numPoints++,a.position);

			x = turnUp?x-1:x+1;
			if(!turnUp && x==width){
				x = width-1;
				y++;
				turnUp = true;
			}else if(turnUp && x==-1){
				x = 0;
				y++;
				turnUp = false;
			}
		}
		// The column pass starts on the anchor where the row pass ended and reuses turnUp as its x
		// step, so the line never jumps across the net. With width 3 and height 2 the twelve
		// points are (0,0),(1,0),(2,0),(2,1),(1,1),(0,1),(0,1),(0,0),(1,0),(1,1),(2,1),(2,0).
		y = height-1;
		turnLeft = true;
		while(numPoints < width*height*2){
			Transform a = anchorList[y*width+x];
			lineRenderer.SetPosition(numPoints++,a.position);

			y = turnLeft?y-1:y+1;
			if(!turnLeft && y==height){
				y = height-1;
				x = turnUp?x-1:x+1;
				turnLeft = !turnLeft;
			}else if(turnLeft && y==-1){
				y = 0;
				x = turnUp?x-1:x+1;
				turnLeft = !turnLeft;
			}
		}
	}

	void OnBecameVisible(){
		isVisible = true;
	}
	void OnBecameInvisible(){
		isVisible = false;
	}
}
