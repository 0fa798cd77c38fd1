/*
 * Controller contract that receives its VolleyPlayer through Initialize and exposes a
 * parameterless Update.
 */
using UnityEngine;

public interface IController {

	void Initialize(VolleyPlayer p_player);

	void Update();
}
