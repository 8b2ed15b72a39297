/*
 * Bridges a GameObject to a Lua module. Awake and Start are forwarded through Util.CallMethod to
 * the module named by luaModule, or by the GameObject's name when luaModule is empty. Lua code
 * registers click handlers through AddClick and RemoveClick, which keep one LuaFunction per
 * GameObject instance ID so that each can be disposed when it is replaced, removed or the
 * behaviour is destroyed. The other public methods are thin wrappers: each looks up a UI component
 * on the given GameObject and sets a field, assigns a Lua callback or starts playback. Those that
 * check for the component do nothing when it is missing. OnDestroy disposes the stored click
 * handlers and unloads the asset named after the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using LuaInterface;

namespace LuaFramework {
    public class LuaBehaviour : Base {
        /// <summary>
        /// Keyed by GameObject.GetInstanceID(), so each object has at most one stored click
        /// handler, and that LuaFunction can be found again to dispose it.
        /// </summary>
        private Dictionary<int, LuaFunction> buttons = new Dictionary<int, LuaFunction>();
        public string luaModule;

        /// <summary>
        /// Target of the lifecycle calls: luaModule when it is set, otherwise the GameObject's
        /// name. An object named "ShopPanel" with an empty luaModule therefore sends its calls to
        /// module "ShopPanel".
        /// </summary>
        private string moduleName {
            get {
                if (string.IsNullOrEmpty(luaModule)) {
                    return name;
                } else {
                    return luaModule;
                }
            }
        }
        /// <summary>
        /// Awake passes this GameObject to the Lua function, while Start below passes no argument.
        /// </summary>
        protected void Awake() {
            Util.CallMethod(moduleName, "Awake", gameObject);
        }

        protected void Start() {
            Util.CallMethod(moduleName, "Start");
        }
        /// <summary>
        /// Null arguments are ignored. If a handler already exists for the same instance ID, it is
        /// disposed and overwritten. The listener's onClick is assigned rather than added to, so
        /// only the latest handler runs on a click.
        /// </summary>
        public void AddClick(GameObject go, LuaFunction luafunc) {
            if (go == null || luafunc == null) return;
            LuaFunction func = null;
            if (buttons.TryGetValue(go.GetInstanceID(), out func)) {
                func.Dispose();
                func = null;
                buttons[go.GetInstanceID()] = luafunc;
            } else {
                buttons.Add(go.GetInstanceID(), luafunc);
            }
            UIEventListener.Get(go).onClick = delegate (GameObject o) {
                luafunc.Call(go);
            };
        }

        /// <summary>
        /// Disposes and forgets the stored handler, if there is one, and clears onClick on an
        /// existing listener so the closure made by AddClick no longer fires.
        /// </summary>
        public void RemoveClick(GameObject go) {
            if (go == null) return;
            LuaFunction func = null;
            if (buttons.TryGetValue(go.GetInstanceID(), out func)) {
                buttons.Remove(go.GetInstanceID());
                func.Dispose();
                func = null;
            }
            UIEventListener luaListener = go.GetComponent<UIEventListener>();
            if (null != luaListener) {
                luaListener.onClick = null;
            }
        }

        /// <summary>
        /// Disposes every stored handler, skipping null entries, and empties the map. OnDestroy
        /// calls this.
        /// </summary>
        public void ClearClick() {
            foreach (var de in buttons) {
                if (de.Value != null) de.Value.Dispose();
            }
            buttons.Clear();
        }
        //向C#端发送事件
        public void SendEvent(string message) {
            facade.SendMessageCommand(message, null);
        }
        #region UI
        //播放Tween类型的动画
        public void PlayTween(GameObject go) {
            // A UIPlayTween is added when go lacks one. Every PlayTween overload follows this
            // get-or-add step before playing.
            UIPlayTween uitweenAnimation = go.GetComponent<UIPlayTween>();
            if (uitweenAnimation == null) {
                uitweenAnimation = go.AddComponent<UIPlayTween>();
            }
            uitweenAnimation.Play(true);
        }
        //播放Tween类型的动画
        public void PlayTween(GameObject go, bool forward) {
            UIPlayTween uitweenAnimation = go.GetComponent<UIPlayTween>();
            if (uitweenAnimation == null) {
                uitweenAnimation = go.AddComponent<UIPlayTween>();
            }
            uitweenAnimation.Play(forward);
        }
        //播放Tween类型的动画
        public void PlayTween(GameObject go, bool forward, LuaFunction func) {
            UIPlayTween uitweenAnimation = go.GetComponent<UIPlayTween>();
            if (uitweenAnimation == null) {
                uitweenAnimation = go.AddComponent<UIPlayTween>();
            }
            if (func != null) {
                // func.CallOnce is appended to onFinished through EventDelegate.Add with its third
                // argument true. This happens before Play, so the callback is registered before
                // the tween starts.
                EventDelegate.Add(uitweenAnimation.onFinished, func.CallOnce, true);
            }
            uitweenAnimation.Play(forward);
        }
        //播放Tween类型的动画
        public void PlayTween(GameObject go, int group) {
            UIPlayTween uitweenAnimation = go.GetComponent<UIPlayTween>();
            if (uitweenAnimation == null) {
                uitweenAnimation = go.AddComponent<UIPlayTween>();
            }
            // tweenGroup is written before Play and stays on the component. A later PlayTween(go)
            // on the same object therefore still uses the group set here, for example 3.
            uitweenAnimation.tweenGroup = group;
            uitweenAnimation.Play(true);
        }
        //播放Tween类型的动画
        public void PlayTween(GameObject go, int group, bool forward) {
            UIPlayTween uitweenAnimation = go.GetComponent<UIPlayTween>();
            if (uitweenAnimation == null) {
                uitweenAnimation = go.AddComponent<UIPlayTween>();
            }
            uitweenAnimation.tweenGroup = group;
            uitweenAnimation.Play(forward);
        }
        //播放Tween类型的动画
        public void PlayTween(GameObject go, int group, bool forward, LuaFunction func) {
            UIPlayTween uitweenAnimation = go.GetComponent<UIPlayTween>();
            if (uitweenAnimation == null) {
                uitweenAnimation = go.AddComponent<UIPlayTween>();
            }
            uitweenAnimation.tweenGroup = group;
            if (func != null) {
                EventDelegate.Add(uitweenAnimation.onFinished, func.CallOnce, true);
            }
            uitweenAnimation.Play(forward);
        }
        //设置TweenHeight的动画
        public void SetTweenHeightArgs(GameObject go, int from, int to) {
            // Only the range is written; nothing is played. Without a TweenHeight on go the call
            // does nothing.
            TweenHeight tweenHeightAnimation = go.GetComponent<TweenHeight>();
            if (tweenHeightAnimation != null) {
                tweenHeightAnimation.from = from;
                tweenHeightAnimation.to = to;
            }
        }
        //设置TweenPosition的动画
        public void SetTweenPositionArgs(GameObject go, Vector3 from, Vector3 to) {
            TweenPosition tweenPositionAnimation = go.GetComponent<TweenPosition>();
            if (tweenPositionAnimation != null) {
                tweenPositionAnimation.from = from;
                tweenPositionAnimation.to = to;
            }
        }
        //停止Tween类型的动画
        public void StopTween(GameObject go) {
            // Covers every UITweener on go itself, not on its children. Each one is reset to its
            // start and then disabled; with no tweeners the loop does nothing.
            UITweener[] uitweenArray = go.GetComponents<UITweener>();
            for (int i = 0; i < uitweenArray.Length; i++) {
                uitweenArray[i].ResetToBeginning();
                uitweenArray[i].enabled = false;
            }
        }
        //更新UIGrid的布局
        public void UpdateLayout(GameObject go) {
            UIGrid uiGrid = go.GetComponent<UIGrid>();
            if (uiGrid != null) {
                uiGrid.Reposition();
            }
        }
        //初始化UIWrapContent中单个Item的事件
        public void AddUIWrapUpdateItemEvent(GameObject go, LuaFunction func) {
            UIWrapContent uiWrapContent = go.GetComponent<UIWrapContent>();
            if (uiWrapContent != null) {
                // Replaces any earlier onInitializeItem handler. Lua receives the item, its wrap
                // index and its real index.
                uiWrapContent.onInitializeItem = delegate (GameObject item, int wrapIndex, int realIndex) {
                    func.Call(item, wrapIndex, realIndex);
                };
            }
        }
        //设置WrapContent的显示范围
        public void SetUIWrapRangeLimit(GameObject go, int minIndex, int maxIndex) {
            UIWrapContent uiWrapContent = go.GetComponent<UIWrapContent>();
            if (uiWrapContent != null) {
                uiWrapContent.minIndex = minIndex;
                uiWrapContent.maxIndex = maxIndex;
            }
        }
        //设置UIWrapContent是否能滑动
        public void SetUIWrapEnable(GameObject go, bool isEnable) {
            UIWrapContent uiWrapContent = go.GetComponent<UIWrapContent>();
            if (uiWrapContent != null) {
                uiWrapContent.enabled = isEnable;
            }
        }
        //恢复WrapContent的显示位置
        public void ResetUIWrapPosition(GameObject go) {
            UIWrapContent uiWrapContent = go.GetComponent<UIWrapContent>();
            if (uiWrapContent != null) {
                // Re-sorts the wrapped children, then finds the first UIScrollView on go or its
                // parents. Its momentum is zeroed before ResetPosition so no pending motion
                // carries on after the reset.
                uiWrapContent.SortAlphabetically();
                UIScrollView uiScrollView = go.GetComponentInParent<UIScrollView>();
                if (uiScrollView != null) {
                    uiScrollView.currentMomentum = Vector3.zero;
                    uiScrollView.ResetPosition();
                }
            }
        }
        //播放回弹效果
        public void PlayScroll(GameObject go, Vector3 pos) {
            // Uses a fixed strength of 10; the overload below lets Lua choose the strength.
            SpringPanel.Begin(go, pos, 10);
        }
        public void PlayScroll(GameObject go, Vector3 pos, float strength) {
            SpringPanel.Begin(go, pos, strength);
        }
        //恢复UIScrollView的位置
        public void ResetScroll(GameObject go) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                uiScrollView.ResetPosition();
            }
        }
        //判断当前ScrollView是否可以滚动（设置的高度小于grid的高度，该结果才为true）
        public bool ShouldMoveScrollVertically(GameObject go) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                return uiScrollView.shouldMoveVertically;
            }
            return false;
        }
        //ScrollView内容立即返回到最上方
        public void ResetScrollToTop(GameObject go) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                // The pivot is switched to Top for a single ResetPosition and then restored.
                // Without the restore, later ResetScroll calls would also align to the top.
                UIWidget.Pivot originPivot = uiScrollView.contentPivot;
                uiScrollView.contentPivot = UIWidget.Pivot.Top;
                uiScrollView.ResetPosition();
                uiScrollView.contentPivot = originPivot;
            }
        }
        //ScrollView内容立即返回到最下方
        public void ResetScrollToBottom(GameObject go) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                // Same temporary pivot swap as ResetScrollToTop, using Bottom.
                UIWidget.Pivot originPivot = uiScrollView.contentPivot;
                uiScrollView.contentPivot = UIWidget.Pivot.Bottom;
                uiScrollView.ResetPosition();
                uiScrollView.contentPivot = originPivot;
            }
        }
        //scrollView是否在最下面
        public bool IsScrollViewBottomBound(GameObject go) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                // Asks the panel for the offset needed to constrain the content's lower bound. A
                // vertical offset of at most 1 counts as being at the bottom, and without a scroll
                // view the answer is false.
                var co = uiScrollView.panel.CalculateConstrainOffset(uiScrollView.bounds.min, uiScrollView.bounds.min);
                if (co.y <= 1f)
                    return true;
            }
            return false;
        }

        //添加拖拽开始事件
        public void AddDragStartedEvent(GameObject go, LuaFunction func) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                // The handler is assigned rather than added, so each call replaces the scroll
                // view's previous drag-started handler. The same holds for the finished, momentum
                // and stopped-moving handlers below.
                uiScrollView.onDragStarted = func.Call;
            }
        }
        //添加拖拽结束事件
        public void AddDragFinishedEvent(GameObject go, LuaFunction func) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                uiScrollView.onDragFinished = func.Call;
            }
        }
        //添加惯性移动事件
        public void AddDragMoveEvent(GameObject go, LuaFunction func) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                uiScrollView.onMomentumMove = func.Call;
            }
        }
        //添加拖拽卡片事件
        public void AddDragEvent(GameObject go, LuaFunction func) {
            // The lambda forwards each state value the card reports to func. RemoveDragEvent below
            // hands its destroy flag to the card's Destroy.
            UIDragCard.Create(go, state => { func.Call(state); });
        }

        public void RemoveDragEvent(GameObject go, bool destroy) {
            UIDragCard card = go.GetComponent<UIDragCard>();
            if (card != null) {
                card.Destroy(destroy);
            }
        }

        public void AddDragSlotBarEvent(GameObject go, LuaFunction func) {
            // Forwards the isStart flag the bar reports to func.
            UIDragSlotMachinesBar.Create(go, isStart => { func.Call(isStart); });
        }

        //添加停止滑动事件
        public void AddStoppedMovingEvent(GameObject go, LuaFunction func) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                uiScrollView.onStoppedMoving = func.Call;
            }
        }
        public void RemoveStoppedMovingEvent(GameObject go) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                uiScrollView.onStoppedMoving = null;
            }
        }

        //设置ScrollView是否可用
        public void SetScroll(GameObject go, bool enable) {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null) {
                uiScrollView.enabled = enable;
            }
        }
        public void UpdateScrollbars(GameObject go)
        {
            UIScrollView uiScrollView = go.GetComponent<UIScrollView>();
            if (uiScrollView != null)
            {
                uiScrollView.UpdateScrollbars();
            }
        }
        //设置Panel的偏移位置
        public void SetPanelOffset(GameObject go, Vector2 offset) {
            UIPanel uiPanel = go.GetComponent<UIPanel>();
            if (uiPanel != null) {
                uiPanel.clipOffset = offset;
            }
        }
        //设置Panel的位置和大小
        public void SetPanelClip(GameObject go, Vector4 clip) {
            UIPanel uiPanel = go.GetComponent<UIPanel>();
            if (uiPanel != null) {
                uiPanel.baseClipRegion = clip;
            }
        }
        //获取Panel的大小
        public Vector2 GetPanelClipSize(GameObject go) {
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel != null) {
                // Returns Vector2.zero when go has no UIPanel.
                return panel.GetViewSize();
            }
            return Vector2.zero;
        }
        //播放Progress进度显示
        public void PlayFillProgress(GameObject go, float value, LuaFunction func) {
            // go must carry a UIFillProgress, because the component is used without a check.
            // SetFillProgress below makes the same call.
            UIFillProgress progress = go.GetComponent<UIFillProgress>();
            progress.StartProgress(value, func);
        }
        //播放填充倒数动画
        public void PlayFillAmount(GameObject go, float duration) {
            UIFillSprite fills = go.GetComponent<UIFillSprite>();
            if (fills != null) {
                fills.Play(duration);
            }
        }
        //停止填充倒数动画
        public void StopFillSprite(GameObject go) {
            UIFillSprite fills = go.GetComponent<UIFillSprite>();
            if (fills != null) {
                fills.Stop();
            }
        }
        //播放Progress进度显示
        public void SetFillProgress(GameObject go, float value, LuaFunction func) {
            UIFillProgress progress = go.GetComponent<UIFillProgress>();
            progress.StartProgress(value, func);
        }
        //设置用户头像
        public void SetUserPhoto(GameObject go, int sex, string url) {
            // go must carry a UIPhoto. This overload passes a null callback.
            UIPhoto photo = go.GetComponent<UIPhoto>();
            photo.SetPhoto(sex, url, null);
        }
        //设置用户头像
        public void SetUserPhoto(GameObject go, int sex, string url, LuaFunction func) {
            UIPhoto photo = go.GetComponent<UIPhoto>();
            photo.SetPhoto(sex, url, func);
        }
        //加载头像
        public void LoadPhoto(GameObject go, string url, LuaFunction func) {
            UIPhoto photo = go.GetComponent<UIPhoto>();
            photo.LoadPhoto(url, func);
        }
        //设置头像飞入组件
        public void EasingPhoto(GameObject go, GameObject srcGo, string resUrl, LuaFunction func) {
            UIPhoto photo = go.GetComponent<UIPhoto>();
            // Both go and srcGo must carry a UIPhoto. The source photo is passed to the target's
            // EasingPhoto along with resUrl and func.
            UIPhoto srcPhoto = srcGo.GetComponent<UIPhoto>();
            photo.EasingPhoto(srcPhoto, resUrl, func);
        }
        //设置图片
        public void SetImage(GameObject go, string url) {
            UIImageLoader imageLoader = go.GetComponent<UIImageLoader>();
            // go must carry a UIImageLoader. This overload passes a null callback.
            imageLoader.SetImage(url, null);
        }
        //设置图片
        public void SetImage(GameObject go, string url, LuaFunction func) {
            UIImageLoader imageLoader = go.GetComponent<UIImageLoader>();
            imageLoader.SetImage(url, func);
        }
        //清除图片
        public void ClearImage(GameObject go, string url) {
            UIImageLoader imageLoader = go.GetComponent<UIImageLoader>();
            imageLoader.ClearImage(url);
        }
        //清除图片
        public void ClearMainTexture(GameObject go) {
            UIImageLoader imageLoader = go.GetComponent<UIImageLoader>();
            imageLoader.ClearMainTexture();
        }
        //播放Unity自己带的动画
        public void PlayAnimator(GameObject go, string animation) {
            UIAnimator animator = go.GetComponent<UIAnimator>();
            if (animator != null) {
                // UIAnimator creates its effect copy on the first Play and plays the named state
                // on that copy's Animator. ResetAnimator below sends it back to "idle" only once
                // the copy exists.
                animator.Play(animation);
            }
        }
        //恢复动画的状态
        public void ResetAnimator(GameObject go) {
            UIAnimator animator = go.GetComponent<UIAnimator>();
            if (animator != null) {
                animator.Reset();
            }
        }
        //播放粒子特效
        public void PlayParticle(GameObject go) {
            ParticleSystem particle = go.GetComponent<ParticleSystem>();
            // Starts only when the system is not already playing, so repeated calls don't restart
            // a running effect. go must carry a ParticleSystem.
            if (!particle.isPlaying) {
                particle.Play();
            }
        }
        //播放动画的片段
        public void PlayAnimation(GameObject go, string name) {
            Animator animator = go.GetComponent<Animator>();
            // Plays the state directly on go's own Animator, unlike PlayAnimator, which goes
            // through UIAnimator's spawned copy.
            animator.Play(name);
        }
        //播放帧动画
        public void PlayFrame(GameObject go) {
            UISpriteAnimation animation = go.GetComponent<UISpriteAnimation>();
            // enabled is set first because StopFrame disables the component. OnComplete is cleared
            // so a callback from an earlier PlayFrame call cannot fire for this run.
            animation.enabled = true;
            animation.OnComplete = null;
            animation.Play();
        }
        //播放帧动画
        public void PlayFrame(GameObject go, LuaFunction func) {
            UISpriteAnimation animation = go.GetComponent<UISpriteAnimation>();
            animation.enabled = true;
            if (func != null)
                animation.OnComplete = func.CallOnce;
            else
                animation.OnComplete = null;
            animation.Play();
        }
        public void PlayFrame(GameObject go, string prefix, LuaFunction func) {
            UISpriteAnimation animation = go.GetComponent<UISpriteAnimation>();
            // namePrefix is switched before playing so this run uses the frames with that prefix.
            animation.namePrefix = prefix;

            animation.enabled = true;
            if (func != null)
                animation.OnComplete = func.CallOnce;
            else
                animation.OnComplete = null;
            animation.Play();
        }
        //播放帧动画
        public void PlayFrame(GameObject go, bool isReset, LuaFunction func) {
            UISpriteAnimation animation = go.GetComponent<UISpriteAnimation>();
            animation.enabled = true;
            if (func != null)
                animation.OnComplete = func.CallOnce;
            else
                animation.OnComplete = null;
            // With isReset true, the animation restarts through ResetToBeginning instead of Play.
            // The callback is set in both cases.
            if (isReset)
                animation.ResetToBeginning();
            else
                animation.Play();
        }
        //播放帧动画
        public void PlayFrame(GameObject go, GameObject source, LuaFunction func) {
            // Copies another sprite animation onto go: atlas, starting sprite name, frame count
            // and frame rate. It then plays with the source's prefix through the overload above.
            // The starting name replaces the last two characters of the source's current sprite
            // name with "01", so "coin_07" becomes "coin_01"; the name therefore needs at least
            // two characters.
            UISprite spr = go.GetComponent<UISprite>();
            UISprite srcSpr = source.GetComponent<UISprite>();
            spr.atlas = srcSpr.atlas;
            string name = srcSpr.spriteName.Substring(0, srcSpr.spriteName.Length - 2) + "01";
            spr.spriteName = name;

            UISpriteAnimation spriteAni = go.GetComponent<UISpriteAnimation>();
            UISpriteAnimation srcSpriteAni = source.GetComponent<UISpriteAnimation>();
            spriteAni.maxFrame = srcSpriteAni.maxFrame;
            spriteAni.framesPerSecond = srcSpriteAni.framesPerSecond;
            // Index is set to 0 so playback begins at the start rather than where go's animation
            // last stopped.
            spriteAni.Index = 0;
            PlayFrame(go, srcSpriteAni.namePrefix, func);
        }
        //重置帧动画
        public void StopFrame(GameObject go) {
            UISpriteAnimation animation = go.GetComponent<UISpriteAnimation>();
            if (animation != null) {
                // Resets before disabling, which leaves the animation at its start. The PlayFrame
                // overloads enable it again.
                animation.ResetToBeginning();
                animation.enabled = false;
            }
        }
        //设置sprite大小
        public void SetSpriteSize(GameObject go, int w, int h) {
            UISprite spr = go.GetComponent<UISprite>();
            spr.width = w;
            spr.height = h;
        }
        //播放roundView缓动
        public void MoveRound(GameObject go, float to, float duration) {
            UIRoundView round = go.GetComponent<UIRoundView>();
            if (round != null) {
                // Passes a null callback; the overload below forwards func.
                round.MoveRound(to, duration, null);
            }
        }
        //播放roundView缓动
        public void MoveRound(GameObject go, float to, float duration, LuaFunction func) {
            UIRoundView round = go.GetComponent<UIRoundView>();
            if (round != null) {
                round.MoveRound(to, duration, func);
            }
        }
        //控制卡牌换位置的开关
        public void SetDragSwapEnable(GameObject go, bool isEnable) {
            UIDragSwapView dragSwap = go.GetComponent<UIDragSwapView>();
            if (dragSwap != null) {
                dragSwap.SetEnable(isEnable);
            }
        }
        //换位置回调
        public void SetDragSwapCallback(GameObject go, LuaFunction func) {
            UIDragSwapView dragSwap = go.GetComponent<UIDragSwapView>();
            if (dragSwap != null) {
                // The LuaFunction is stored on the view as is, without a wrapper.
                dragSwap.callback = func;
            }
        }
        //两个物体在同一坐标系交换
        public void SwapGameObject(GameObject go, GameObject go1, GameObject go2) {
            UIDragSwapView dragSwap = go.GetComponent<UIDragSwapView>();
            if (dragSwap != null) {
                // go holds the swap view, and go1 and go2 are the objects it exchanges.
                dragSwap.SwapObject(go1, go2);
            }
        }
        #region UIWrapScrollView
        //初始化UIWrapScrollView中单个Item的事件
        public void AddWrapScrollUpdateItemEvent(GameObject go, LuaFunction func) {
            UIWrapScrollView uiWrapContent = go.GetComponent<UIWrapScrollView>();
            if (uiWrapContent != null) {
                // Unlike the UIWrapContent version, Lua receives only the item and its real index.
                uiWrapContent.onInitializeItem = delegate (GameObject item, int realIndex) {
                    func.Call(item, realIndex);
                };
            }
        }
        //设置WrapContent的显示范围
        public void SetWrapScrollMaxIndex(GameObject go, int maxIndex) {
            UIWrapScrollView uiWrapContent = go.GetComponent<UIWrapScrollView>();
            if (uiWrapContent != null) {
                uiWrapContent.maxIndex = maxIndex;
            }
        }
        //恢复WrapContent的显示位置
        public void ResetWrapScrollPosition(GameObject go) {
            UIWrapScrollView uiWrapContent = go.GetComponent<UIWrapScrollView>();
            if (uiWrapContent != null) {
                uiWrapContent.ResetChildPositions();
            }
        }
        //删除UIWrapScrollView中的单个Item
        public void DeleteWrapScrollItem(GameObject go) {
            // go is an item inside the list, so the UIWrapScrollView is looked up on go or its
            // parents and told to delete go's transform.
            UIWrapScrollView uiWrapContent = go.GetComponentInParent<UIWrapScrollView>();
            if (uiWrapContent != null) {
                uiWrapContent.DeleteItem(go.transform);
            }
        }
        //更新UIWrapScrollView的布局
        public void UpdateItems(GameObject go) {
            UIWrapScrollView uiWrapContent = go.GetComponent<UIWrapScrollView>();
            if (uiWrapContent != null) {
                uiWrapContent.UpdateItems();
            }
        }
        #endregion
        #endregion
        protected void OnDestroy() {
            // Disposes the click handlers first, then unloads by name rather than moduleName, so
            // setting luaModule does not change which asset is unloaded.
            ClearClick();
            ResManager.UnloadAsset(name, false);
        }
    }
}
