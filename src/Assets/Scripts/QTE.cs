/*
 * Runs one directional quick-time prompt. QTE_Event spawns the prompt canvas, animates a shader
 * cut-off and starts a countdown, while Update watches input each frame. Pressing the required
 * direction starts the win routine. Any other key or controller input starts the lose routine, and
 * so does running out of time. Every outcome plays FinishAnimation, which fades the prompt and
 * destroys the spawned canvas and its material copy. The prompt state lives in fields, so a new
 * call overwrites the state of an earlier one.
 */
using InControl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SaveNamespace;
using UnityEngine.UI;

public class QTE : MonoBehaviour
{
    /// <summary>
    /// Handle of the countdown coroutine, stopped on any press so the timeout path cannot also
    /// fire.
    /// </summary>
    Coroutine _coroutineTest;

    [SerializeField] Canvas _qtePrefab;
    Image _currentQTE;
    Material _neededMaterial;

    float _timer;
    /// <summary>
    /// Non-null only while a prompt is waiting for input; Update ignores input otherwise.
    /// </summary>
    PlayerAction _buttonNeeded;

    IEnumerator _win;
    IEnumerator _lose;

    public enum QTE_Type { UP, DOWN, LEFT, RIGHT }
    void UpdateFade(float i)
    {
        _neededMaterial.SetFloat("_SliceAmount", i);
    }
    void Timer(float i)
    {
        _timer = i;
    }

    void Update()
    {
        if (_buttonNeeded == null) return;

        if (_buttonNeeded.WasPressed == true)
        {
            // Cleared first so that later frames do not handle the same prompt again.
            _buttonNeeded = null;

            StopCoroutine(_coroutineTest);
            StopCoroutine(FinishAnimation());
            StartCoroutine(FinishAnimation());

            StartCoroutine(_win);
        }
        else if ((Input.anyKeyDown && _buttonNeeded.WasPressed == false)
            ||
            (InControl.InputManager.ActiveDevice != null && (InputManager.ActiveDevice.AnyButton.WasPressed || InputManager.ActiveDevice.DPad.WasPressed || InputManager.ActiveDevice.LeftStick.WasPressed)))
        {
            Debug.Log("fuck");
            _buttonNeeded = null;

            StopCoroutine(_coroutineTest);
            StopCoroutine(FinishAnimation());
            StartCoroutine(FinishAnimation());

            StartCoroutine(ChangeToRed());
            StartCoroutine(_lose);
        }
    }
    IEnumerator FinishAnimation()
    {
        _buttonNeeded = null;
        iTween.Stop(_currentQTE.gameObject);
        // The tweens ignore the time scale, so they still run while Time.timeScale is 0. The slice
        // amount goes to 0 in 0.25 s, holds, then returns to 0.5 before the root canvas and the
        // cloned material are destroyed.
        iTween.ValueTo(_currentQTE.gameObject, iTween.Hash("from", _neededMaterial.GetFloat("_SliceAmount"), "to", 0f, "time", 0.25f, "ignoretimescale", true, "onupdate", "UpdateFade", "onupdatetarget", gameObject));
        yield return new WaitForSeconds(0.5f);
        iTween.ValueTo(_currentQTE.gameObject, iTween.Hash("from", _neededMaterial.GetFloat("_SliceAmount"), "to", 0.5f, "time", 0.15f, "ignoretimescale", true, "onupdate", "UpdateFade", "onupdatetarget", gameObject));
        yield return new WaitUntil(() => _neededMaterial.GetFloat("_SliceAmount") >= 0.5f);
        Destroy(_neededMaterial);
        Destroy(_currentQTE.transform.root.gameObject);
    }

    public void QTE_Event(QTE_Type _type, float time, IEnumerator _win, IEnumerator _lose)
    {
        _coroutineTest = StartCoroutine(QTE_Event_IEnumerator(_type, time, _win, _lose));
    }
    IEnumerator QTE_Event_IEnumerator(QTE_Type _type, float time, IEnumerator _win, IEnumerator _lose)
    {
        string imageFind = string.Empty;

        _timer = time;
        this._win = _win;
        this._lose = _lose;

        switch (_type)
        {
            case QTE_Type.UP:
                _buttonNeeded = InputOperator.Input.dUp;
                imageFind = "QTE_Up";
                break;
            case QTE_Type.DOWN:
                _buttonNeeded = InputOperator.Input.dDown;
                imageFind = "QTE_Down";
                break;
            case QTE_Type.LEFT:
                _buttonNeeded = InputOperator.Input.dLeft;
                imageFind = "QTE_Left";
                break;
            case QTE_Type.RIGHT:
                _buttonNeeded = InputOperator.Input.dRight;
                imageFind = "QTE_Right";
                break;
        }
        _currentQTE = Instantiate(_qtePrefab).transform.Find(imageFind).GetComponent<Image>();
        // The material is cloned so that setting _SliceAmount and _Red changes only this prompt,
        // not the shared asset.
        _currentQTE.material = Instantiate(_currentQTE.material);
        _currentQTE.enabled = true;
        _neededMaterial = _currentQTE.material;

        iTween.ValueTo(_currentQTE.gameObject, iTween.Hash("name", "qte", "from", 0.5f, "to", 0.2f, "time", time, "ignoretimescale", true, "onupdate", "UpdateFade", "onupdatetarget", gameObject));
        // The timer tween lasts time + 1 seconds: with time 2 the timeout fires after 3 seconds,
        // one second after the fade tween has ended.
        iTween.ValueTo(this.gameObject, iTween.Hash("name", "qte", "from", time, "to", 0f, "time", time + 1, "ignoretimescale", true, "onupdate", "Timer", "onupdatetarget", gameObject));

        yield return new WaitUntil(() => _timer <= 0f);

        StartCoroutine(FinishAnimation());
        StartCoroutine(ChangeToRed());
        StartCoroutine(_lose);
    }

    IEnumerator ChangeToRed()
    {
        float timeTest = 0;
        while (timeTest < 1f)
        {
            if (_currentQTE == null) yield break;
            timeTest = Mathf.MoveTowards(timeTest, 1, Time.unscaledDeltaTime);
            // With the factor 2.5, _Red reaches 1 once timeTest passes 0.4, about 0.4 unscaled
            // seconds in. The loop keeps running to 1 second and quits early if the prompt has
            // been destroyed.
            _currentQTE.material.SetFloat("_Red", Mathf.Lerp(0f, 1f, timeTest * 2.5f));
            yield return null;
        }
    }
}
