/// <summary>
/// Stores 32 flags indexed 0 to 31. SetBit with val true clears all others first, and
/// CheckBitExclusive is true only when that bit alone is set. Indexes outside 0 to 31 throw.
/// </summary>
public class BitField {

	private bool[] bits = new bool[32];

	public void InitBits(bool val) {
		for(int i=0; i<bits.Length; ++i) {
			bits[i] = val;
		}
	}
	public void SetBit(int id) {
		bits[id] = true;
	}

	public void SetBit(int id, bool val) {
		if(val) {
			InitBits(false);
		}
		bits[id] = true;
	}

	public void ClearBit(int id) {
		bits[id] = false;
	}

	public bool CheckBit(int id) {
		return bits[id];
	}

	public bool CheckBitExclusive(int id) {
		if(!bits[id]) {
			return false;
		}
		
		for(int i=0; i<bits.Length; ++i) {
			if(i==id) {
				continue;
			}
			if(bits[i]) {
				return false;
			}
		}
		
		return true;
	}
}
