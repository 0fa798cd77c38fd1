/*
 * ReplayREC returns an IClonable record, and ReplayPLAY receives one record, the next record and a
 * float p_blend.
 */
using UnityEngine;

public interface IReplayable
{
	IClonable ReplayREC();

	void ReplayPLAY(object p_data, object p_data_next, float p_blend);
}
