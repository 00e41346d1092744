/*
 * Shows one PuzzleMaker board as clickable tiles. Start generates and scrambles a board at the set
 * difficulty, then adds one child per tile, each with a Text and with a Button bound to that
 * tile's index. A click turns the tile in the maker and raises PuzzleCompleted when the board is
 * done. If the trap is joined instead, it scrambles the board again. Either way it then redraws
 * every glyph.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleGui : MonoBehaviour
{
    // One glyph for each TileOrientation, indexed by its number.
    private const string TileGlyphs = "?│─└┘┌┐·SEX";

    [SerializeField]
    private int _difficulty = 10;

    private PuzzleMaker _puzzleMaker;
    private Text[] _tileTexts;

    public event Action PuzzleCompleted;

    public void Start()
    {
        _puzzleMaker = new PuzzleMaker();
        _puzzleMaker.SetDifficulty(_difficulty);
        _puzzleMaker.Generate();
        _puzzleMaker.Scramble();

        // The tiles are children in index order, row by row; the scene lays them out.
        _tileTexts = new Text[_puzzleMaker.NumTiles];
        for (int i = 0; i < _puzzleMaker.NumTiles; i++)
        {
            var tile = new GameObject();
            tile.transform.SetParent(transform);
            _tileTexts[i] = tile.AddComponent<Text>();
            // A copy for each pass: the for variable is shared, so without it every listener would
            // see NumTiles.
            int index = i;
            tile.AddComponent<Button>().onClick.AddListener(() => OnTileClicked(index));
        }
        ShowTiles();
    }

    private void OnTileClicked(int index)
    {
        _puzzleMaker.OnTileClicked(index);
        if (_puzzleMaker.CheckIfDone())
        {
            PuzzleCompleted?.Invoke();
        }
        else if (_puzzleMaker.CheckIfDead())
        {
            _puzzleMaker.Scramble();
        }
        ShowTiles();
    }

    private void ShowTiles()
    {
        for (int i = 0; i < _tileTexts.Length; i++)
        {
            _tileTexts[i].text = TileGlyphs[(int)_puzzleMaker.GetTileOrientationAtIndex(i)].ToString();
        }
    }
}
