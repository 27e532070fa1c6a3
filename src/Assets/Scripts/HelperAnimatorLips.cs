/*
 * Passes a lips sprite index to the parent PositionsCustomerRef, which it looks up once in Start.
 */
using UnityEngine;

public class HelperAnimatorLips : MonoBehaviour {

    private PositionsCustomerRef posCusRef;
	void Start () {
        posCusRef = this.GetComponentInParent<PositionsCustomerRef>();
    }
	
    public void ChangeSpriteLips(int i)
    {
        posCusRef.ChangeSpriteLips(i);
    }
}
