/*
 * Wraps the four TextMesh labels of one ranking row so callers can work with plain strings. The
 * name is on the given transform itself, and medals, vitorias and partidas are its children of
 * those names. The setters left-pad the numeric fields with zeros to a fixed width. When a label
 * is missing, setters do nothing and getters return an empty string.
 */
using System;
using UnityEngine;

public class RankingItem
{
    private TextMesh _nome, _medals, _vitorias, _partidas;

    public RankingItem(Transform p_transform)
    {
        _nome = null;
        _vitorias = null;
        _partidas = null;
        _medals = null;

        // With a null transform all four labels stay null, so the row accepts values but shows
        // nothing.
        if (p_transform != null)
        {
            _nome = (TextMesh)p_transform.GetComponent("TextMesh");
            _medals = (TextMesh)p_transform.Find("medals").GetComponent("TextMesh");
            _vitorias = (TextMesh)p_transform.Find("vitorias").GetComponent("TextMesh");
            _partidas = (TextMesh)p_transform.Find("partidas").GetComponent("TextMesh");
        }
    }

    public string nome
    {
        get
        {
            if (_nome != null)
                return _nome.text;

            return "";
        }
        set
        {
            // The value is stored in upper case, so setting "abc" makes the getter return "ABC".
            if (_nome != null)
                _nome.text = value.ToUpper();
        }
    }

    public string medals
    {
        get
        {
            if (_medals != null)
                return _medals.text;

            return "";
        }
        set
        {
            string nums = "";
            // Pads to five characters, so "42" becomes "00042"; values of five or more characters
            // are kept as they are.
            for (int i = value.Length; i < 5; i++)
            {
                nums += "0";
            }
            if (_medals != null)
                _medals.text = nums + value;
        }
    }

    public string vitorias
    {
        get
        {
            if (_vitorias != null)
                return _vitorias.text;

            return "";
        }
        set
        {
            string nums = "";
            // Pads to three characters, so "7" becomes "007".
            for (int i = value.Length; i < 3; i++)
            {
                nums += "0";
            }
            if (_vitorias != null)
                _vitorias.text = nums + value;
        }
    }

    public string partidas
    {
        get
        {
            if (_partidas != null)
                return _partidas.text;

            return "";
        }
        set
        {
            string nums = "";
            for (int i = value.Length; i < 3; i++)
            {
                nums += "0";
            }
            if (_partidas != null)
                _partidas.text = "/" + nums +  value;
        }
    }

}
