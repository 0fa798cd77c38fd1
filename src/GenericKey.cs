using UnityEngine;

//conteúdo para os const que vão indexar os arrays da fisica, cada const é assim: new GenericKey<TIPO> value = new GenericKey<TIPO>();
class GenericKey{}
	
/// <summary>
/// Holds one value of the given type, used as a typed key as the comment above describes.
/// </summary>
public class GenericKey<TKey>{
	
	public TKey value;
}
