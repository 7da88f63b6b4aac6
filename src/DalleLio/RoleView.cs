/*
 * Presents a role in the scene through two nodes: a model node with a RoleSceneView, and an
 * overhead UI node, hero or monster, parented to the 3D canvas. Both nodes are built and shown on
 * create. Each update copies the role's position and rotation to the model and places the UI at
 * the model's "Hp" anchor. State-machine enter events start the matching animation, and both nodes
 * are recycled on destroy.
 */
using UnityEngine;
using IxneNo.Core;
using ZenroNor;

namespace DalleLio
{
    public class RoleView : RoleComponent
    {
        public NodeContext Model { get; private set; }
        public NodeContext Ui { get; private set; }
        public Transform HpNode { get; private set; }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            AddEventHandler(eEvent.StateMachine_OnEnterState, OnEnterState);
            AddEventHandler(eEvent.StateMachine_OnExitState, OnExitState);
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            InitModel();
            InitUI();
            
            ShowModel();
            ShowUI();
            // A boss has no overhead bar; SceneModule opens the boss health window for it.
            if (Context.MonsterType == eMonsterType.Boss)
            {
                HideUI();
            }
        }

        protected void InitModel()
        {
            Model = BaseContext.Create<NodeContext>();
            Model.CreateView<RoleSceneView>();

            Model.SetPosition(Context.Position);
            Model.SetRotation(Context.Rotation);
        }

        protected void InitUI()
        {
            if (Context.IsHero)
            {
                Ui = BaseContext.Create<NodeContext>();
                // The view's Data is the role itself, which RoleSceneUI reads for the name and the
                // health fill.
                Ui.CreateView<HeroSceneUI>().Data = Context;
                Ui.SetParent(UICanvas3D.Canvas3D.transform, true);
                Ui.View.SetResource("HeroSceneUI", "UI/Scene/HeroSceneUI");
            }
            else
            {
                Ui = BaseContext.Create<NodeContext>();
                Ui.CreateView<MonsterSceneUI>().Data = Context;
                Ui.SetParent(UICanvas3D.Canvas3D.transform, true);
                Ui.View.SetResource("MonsterSceneUI", "UI/Scene/MonsterSceneUI");
            }
        }

        protected override void OnDestroy()
        {
            if (Model != null)
            {
                Model.Recycle();
                Model = null;
            }

            if (Ui != null)
            {
                Ui.Recycle();
                Ui = null;
            }

            // The anchor belonged to the recycled model, so it is cleared as well.
            HpNode = null;

            base.OnDestroy();
        }

        public void ShowModel()
        {
            var data = Context.Data;
            if (data.Skin != null)
            {
                var scale = data.Skin.Scale;
                // With a skin present, sexes 1 and 2 use the fixed role models, and any other
                // value uses the skin's own asset. The skin's scale applies in every case; for
                // example, 1.5 gives (1.5, 1.5, 1.5).
                if (Context.Sex == 1)
                {
                    Model.View.SetResource("Role-001", "Role/Role-001");
                }
                else if (Context.Sex == 2)
                {
                    Model.View.SetResource("Role-002", "Role/Role-002");
                }
                else
                {
                    Model.View.SetResource(data.Skin.Asset.ResName, data.Skin.Asset.ResBundle);
                }
                Model.SetScale(new Vector3(scale, scale, scale));
            }

            // The model is activated even when there is no skin, in which case no resource is set
            // here.
            Model.SetActive(true);
        }

        public void HideModel()
        {
            Model.SetActive(false);
        }

        public void ShowUI()
        {
            if (Ui != null)
            {
                Ui.SetActive(true);
            }
        }

        public void HideUI()
        {
            if (Ui != null)
            {
                Ui.SetActive(false);
            }
        }
        
		protected void OnEnterState(object args)
		{
			var state = args as StateMachineState;
			if (state != null)
			{
                // The cast holds because InitModel gives the model a RoleSceneView. The state's
                // ConfigName, Layer and TransitionDuration become the animator state, the layer
                // and the cross-fade time.
                if (Model != null)
                {
                    (Model.View as RoleSceneView).PlayAnimation(state.ConfigName, state.Layer, state.TransitionDuration);
                }
			}
		}

		protected void OnExitState(object args)
		{
			var state = args as StateMachineState;
			if (state != null)
			{

			}
		}

        protected override void OnUpdate(float deltaTime)
        {
            var pos = Context.Position;
            if (Model != null)
            {
                Model.SetPosition(pos);
                Model.SetRotation(Context.Rotation);
                // The Hp anchor exists only after the model resource has loaded, so it is looked
                // up on every update until found and then cached.
                if (HpNode == null && Model.View != null)
                {
                    HpNode = Model.View.GetVariable<Transform>("Hp");
                }
            }

            // Only an active UI is moved, so a boss's hidden bar is not repositioned.
            if (Ui != null && Ui.Active)
            {
                if (HpNode)
                {
                    pos = HpNode.position;
                }
                else
                {
                    // Without the anchor, the UI sits 2.5 units above the role's position.
                    pos.y += 2.5f;
                }
                Ui.SetPosition(pos);
            }
        }
    }
}
