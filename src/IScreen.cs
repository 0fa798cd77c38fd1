/*
 * Screen contract where Hide and Show take a delay and return a float, and RealUpdate takes an
 * explicit delta time.
 */
using UnityEngine;

public interface IScreen
{
	void Update();

	float Hide(float p_delay);
	
	float Show(float p_delay);

	void RealUpdate(float p_deltaTime);
}
