/*
 * Runs a chain of PuzzleGui puzzles against a countdown. Start launches the timer, turns off the
 * beacon locator and detaches the virtual camera from its follow target. It then moves the camera
 * along the first path before showing puzzle 0. Each completion event either moves on through the
 * next camera path and puzzle or, after the last one, stops the timer, brings the camera back,
 * marks the jack-in point complete and deactivates this object. If the timer runs out first, the
 * jack-in point is locked instead. _cameraPathPoints and _puzzles are paired by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Camera stops for one puzzle, visited in order at one second each.
/// </summary>
[Serializable]
public struct PuzzleSetCameraPath
{
    public Transform[] Points;
}

public class PuzzleSet : MonoBehaviour
{
    [SerializeField]
    private AudioSource _tenSecondWarning;
    [SerializeField]
    private AudioSource _fiveSecondWarning;
    
    [SerializeField]
    private JackInPoint _jackInPoint;
    
    [SerializeField]
    private PuzzleGui[] _puzzles;
    [SerializeField]
    private PuzzleSetCameraPath[] _cameraPathPoints;
    [SerializeField]
    private CinemachineVirtualCamera _camera;
    [SerializeField]
    private Text _countdownText;
    [SerializeField]
    private float _timeToComplete;

    [SerializeField]
    private BeaconLocator _beaconLocator;

    /// <summary>
    /// Saved in Start so the camera can return to it and follow it again at the end.
    /// </summary>
    private Transform _originalCameraFollowObject;
    /// <summary>
    /// Puzzle whose completion event is subscribed; only OnPuzzleCompleted changes it.
    /// </summary>
    private int _currentPuzzleIndex;
    /// <summary>
    /// Kept so the countdown can be stopped once the last puzzle is solved.
    /// </summary>
    private Coroutine _timerCoroutine;
    
    
    public void Start()
    {
        _timerCoroutine = StartCoroutine(RunTimer());
        
        _beaconLocator.enabled = false;
        
        _originalCameraFollowObject = _camera.Follow;
        _camera.Follow = null;
        
        StartCoroutine(FollowPathThenStartPuzzle(_cameraPathPoints[0], _puzzles[0]));
    }

    private IEnumerator FollowPathThenStartPuzzle(PuzzleSetCameraPath path, PuzzleGui puzzle)
    {
        Camera.main.GetComponent<Kino.AnalogGlitch>().enabled = true;
        
        int pathIndex = 0;
        // Each tween lasts as long as the wait, so moves run one after another; an empty Points
        // array shows the puzzle at once.
        while (pathIndex < path.Points.Length)
        {
            _camera.transform.DOMove(path.Points[pathIndex].position, 1f);
            yield return new WaitForSeconds(1f);
            pathIndex++;
        }
        
        puzzle.gameObject.SetActive(true);
        StartCoroutine(FadeInPuzzle(puzzle.GetComponent<CanvasGroup>()));
        // The handler is attached only after the path ends.
        puzzle.PuzzleCompleted += OnPuzzleCompleted;
    }

    private void OnPuzzleCompleted()
    {
        // Unsubscribing before the index changes keeps one handler per puzzle.
        _puzzles[_currentPuzzleIndex].PuzzleCompleted -= OnPuzzleCompleted;
        // True only for the last puzzle; e.g. with three puzzles, index 2 gives 3 > 2.
        if (_currentPuzzleIndex + 1 > _puzzles.Length - 1)
        {
            StopCoroutine(_timerCoroutine);
            StartCoroutine(LerpBackToPlayerAndReturnControl());
        }
        else
        {
            _currentPuzzleIndex++;
            StartCoroutine(FinishPuzzleThenStartNewOne());
        }
    }

    private IEnumerator FinishPuzzleThenStartNewOne()
    {
        // The index was already advanced, so minus 1 is the puzzle just solved.
        StartCoroutine(FadeOutPuzzle(_puzzles[_currentPuzzleIndex - 1].GetComponent<CanvasGroup>()));
        yield return new WaitForSeconds(.5f);
        _puzzles[_currentPuzzleIndex - 1].gameObject.SetActive(false);
        
        StartCoroutine(FadeInPuzzle(_puzzles[_currentPuzzleIndex].GetComponent<CanvasGroup>()));
        yield return new WaitForSeconds(.5f);
        StartCoroutine(FollowPathThenStartPuzzle(_cameraPathPoints[_currentPuzzleIndex],
            _puzzles[_currentPuzzleIndex]));
    }

    private IEnumerator LerpBackToPlayerAndReturnControl()
    {
        StartCoroutine(FadeOutPuzzle(_puzzles[_currentPuzzleIndex].GetComponent<CanvasGroup>()));
        yield return new WaitForSeconds(.5f);
        // Moves to where the follow target is now, then hands the camera back so tracking resumes
        // from there.
        _camera.transform.DOMove(_originalCameraFollowObject.transform.position, 1f);
        yield return new WaitForSeconds(1f);
        _camera.Follow = _originalCameraFollowObject;
        _jackInPoint.SetComplete();
        gameObject.SetActive(false);
        Camera.main.GetComponent<Kino.AnalogGlitch>().enabled = false;
    }

    private IEnumerator FadeInPuzzle(CanvasGroup canvasGroup)
    {
        float elapsed = 0f;
        float duration = 0.5f;
        // Frame steps rarely land on 0.5 exactly, so alpha is set to its end value after the loop.
        while (elapsed < duration)
        {
            canvasGroup.alpha = Mathf.Lerp(0, 1, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        canvasGroup.alpha = 1;
    }

    private IEnumerator FadeOutPuzzle(CanvasGroup canvasGroup)
    {
        float elapsed = 0f;
        float duration = 0.5f;
        while (elapsed < duration)
        {
            canvasGroup.alpha = Mathf.Lerp(1, 0, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        canvasGroup.alpha = 0;
    }
    
    private IEnumerator RunTimer()
    {
        // Counts down by frame time and shows one decimal, e.g. 30 as "30.0"; a value of 0 or less
        // locks the jack-in point at once.
        var timeLeft = _timeToComplete;
        while (timeLeft > 0)
        {
            _countdownText.text = timeLeft.ToString("F1");
            timeLeft -= Time.deltaTime;

            // Below its mark a warning is started only while it is not playing, so it is heard through.
            if (timeLeft < 10f && !_tenSecondWarning.isPlaying)
            {
                _tenSecondWarning.Play();
            }

            if (timeLeft < 5f && !_fiveSecondWarning.isPlaying)
            {
                _fiveSecondWarning.Play();
            }
            
            yield return null;
        }

        Camera.main.GetComponent<Kino.AnalogGlitch>().enabled = false;
        _jackInPoint.Locked = true;
    }

    public void Update()
    {
    }
}
