using UnityEngine;

//randomiza alguns elementos da quadra, como o inflável festivo da praça e troca a cor deles
//parent: BugColor
public class BugColor : MonoBehaviour {
	
	//valor minimo
    public float minColor;
	//valos máximo de cor
    public float maxColor = 70;
	
	void Start () {
    	// Inspector values are in the 0 to 255 range and are turned into the 0 to 1 color range
    	// here.
    	minColor /= 255;
        maxColor /= 255;
        
        Color color = ChangeColor();
        renderer.materials[0].SetColor("_Emissive", color);
    }
	
    //muda a cor
	Color ChangeColor()
    {
    	int selecao = Random.Range(0, 3);
		float r, g, b, a;
		int max = 0;
		
        if(selecao == 0)
        {
        	max += 1;
         	r = minColor;
        }
        else if (selecao == 1)
        {
        	max += 1;
         	r = maxColor;
        }
        else 
        {
        	r = Random.Range(minColor, maxColor);
        }
		
        selecao = Random.Range(0,3);
        
        if(selecao == 0)
        {
        	max += 1;
         	g = minColor;
        }
        else if (selecao == 1)
        {
        	max += 1;
         	g = maxColor;
        }
        else 
        {
        	g = Random.Range(minColor, maxColor);
        }
		
		// If red and green are both fixed at an extreme, blue is random; otherwise blue takes the
		// min or the max value.
		if(max == 2)
		{
			b = Random.Range(minColor, maxColor);
		}
		else
		{
			selecao = Random.Range(0,2);
			if(selecao == 0)
	        {
				max += 1;
	         	b = minColor;
	        }
	        else
	        {
				max += 1;
	         	b = maxColor;
	        }
		}

		return new Color(r ,g , b, 1);
    }
}
