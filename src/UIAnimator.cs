/*
 * Plays named Animator states on a child copy of the effect prefab. The copy is created on the
 * first Play with identity local scale, position and rotation, then reused. Reset plays "idle"
 * once the copy exists, and OnDestroy destroys the copy.
 */
using UnityEngine;

public class UIAnimator : MonoBehaviour {

    public GameObject effect;
    private GameObject _effect;
    private Animator _animator;

    public void Play(string animation)
    {
        if (_effect == null)
        {
            _effect = Instantiate(effect);
            _animator = _effect.GetComponent<Animator>();
            _effect.transform.parent = transform;

            _effect.transform.localScale = Vector3.one;
            _effect.transform.localPosition = Vector3.zero;
            _effect.transform.localEulerAngles = Vector3.zero;
        }
        _animator.Play(animation);
    }

    public void Reset()
    {
        if (_animator != null)
        {
            _animator.Play("idle");
        }
    }

    void OnDestroy(){
        Destroy(_effect);
        _effect = null;
        effect = null;
    }
}
