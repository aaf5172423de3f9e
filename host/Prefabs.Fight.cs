// The fighting prefabs: the monster the gates name (registered for Resources.Load, with its behaviour
// tree), the spell effects systemGod loads by name, the chest and the damage number systemGod holds,
// and what the player and its weapon need to fight (the attack clips' events, the weapon's hit box).
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using RPGBox.Beings;
using RPGBox.Items;
using UnityEngine;

namespace GameHost
{
    public static partial class Prefabs
    {
        public static GameObject Goblin, Chest, DamageNumber;

        /// <summary>The spell effects by the names systemGod loads, with the kind of hit each makes.</summary>
        public static readonly (string name, SPELL_TYPE type)[] SpellEffects =
        {
            ("Fire Blast", SPELL_TYPE.STANDARD), ("Light Blast 1", SPELL_TYPE.DROP), ("Fire Rain AOE", SPELL_TYPE.AOE),
            ("Light Blast", SPELL_TYPE.RAISE), ("Dark Vortex", SPELL_TYPE.TORNADO), ("Fire Blast 1", SPELL_TYPE.CONVERGE),
        };

        /// <summary>Builds the fighting prefabs; after Build (the players and weapons exist).</summary>
        public static void BuildFight()
        {
            // The attack clips raise AttackStart early and AttackEnd late; "takeDamage" is the hurt trigger.
            foreach (var player in new[] { MalePlayer, FemalePlayer })
            {
                var model = player.transform.Find("Model").gameObject;
                if (model.GetComponent<EventController>() == null) model.AddComponent<EventController>();
                var anim = model.GetComponent<Animator>();
                anim.AddParameter("takeDamage", AnimatorControllerParameterType.Trigger);
                foreach (var clip in new[] { "Atk1", "Atk2", "Atk3" })
                {
                    anim.AddEvent(clip, 0.1f, "AttackStart");
                    anim.AddEvent(clip, 0.9f, "AttackEnd");
                }
            }
            Sword.AddComponent<DamageCollision>();

            Goblin = Monster("Goblin", 2, MONSTER_RANK.GRUNT);
            Resources.Register(Goblin.name, Goblin);

            foreach (var (name, type) in SpellEffects) Resources.Register(name, SpellEffect(name, type));
            var aura = EngineLoop.NewPrefab("Health Aura");
            aura.AddComponent<ParticleSystem>();
            Resources.Register(aura.name, aura);

            Chest = EngineLoop.NewPrefab("Chest");
            Chest.tag = "treasure";
            Chest.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Chest");
            Chest.AddComponent<BoxCollider>();
            Chest.AddComponent<treasure>();

            // The number and the two meshes (text and shadow) that show it.
            DamageNumber = EngineLoop.NewPrefab("DamageNumber");
            DamageNumber.AddComponent<TextMesh>();
            DamageNumber.AddComponent<PhotonView>();
            var number = DamageNumber.AddComponent<DamageSpawn>();
            number.holder = NumberMesh("Text", DamageNumber.transform);
            number.holder2 = NumberMesh("Shadow", DamageNumber.transform);
        }

        static GameObject NumberMesh(string name, Transform parent)
        {
            var g = Part(name, parent);
            g.AddComponent<TextMesh>();
            g.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Damage" + name);
            return g;
        }

        /// <summary>A monster: tagged "Enemy", its body (solid) and reach (trigger) colliders, the
        /// Animator parameters EnemyController uses, its agent, sounds and behaviour tree.</summary>
        static GameObject Monster(string name, int level, MONSTER_RANK rank)
        {
            var root = EngineLoop.NewPrefab(name);
            root.tag = "Enemy";
            root.AddComponent<CapsuleCollider>();
            root.AddComponent<BoxCollider>().isTrigger = true;
            root.AddComponent<Rigidbody>().isKinematic = true;
            var monster = root.AddComponent<Monster>();
            monster.Name = name;
            monster.level = level;
            monster.Rank = rank;
            // The gold it pays on death, as the inspector sets the inventory's serialized gold.
            typeof(RPGBox.Storage.Inventory).GetField("gold", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(monster.MyInventory, 50);
            var anim = root.AddComponent<Animator>();
            anim.AddParameter("Dead", AnimatorControllerParameterType.Bool);
            anim.AddParameter("Rotate", AnimatorControllerParameterType.Bool);
            anim.AddParameter("Speed", AnimatorControllerParameterType.Float);
            anim.AddParameter("Attack", AnimatorControllerParameterType.Trigger);
            anim.AddParameter("Damaged", AnimatorControllerParameterType.Trigger);
            root.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
            root.AddComponent<AudioSource>();
            root.AddComponent<SoundControllerEnemy>();
            root.AddComponent<BehaviorTree>().ExternalBehavior = MonsterTree;
            var body = Part("Body", root.transform);
            body.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial(name);
            var center = Part("Center", root.transform);
            center.transform.localPosition = new Vector3(0f, 1f, 0f);
            var enemy = root.AddComponent<EnemyController>();
            enemy.Center = center.transform;
            enemy.CoolDown = 2;
            enemy.AttackForce = 1f;
            return root;
        }

        /// <summary>A spell effect: the projectile (or area) with its die component, body and view.</summary>
        static GameObject SpellEffect(string name, SPELL_TYPE type)
        {
            var g = EngineLoop.NewPrefab(name);
            g.AddComponent<PhotonView>();
            g.AddComponent<Rigidbody>().useGravity = false;
            // STANDARD, DROP and CONVERGE hit by collision; the others by their trigger.
            g.AddComponent<BoxCollider>().isTrigger = type == SPELL_TYPE.AOE || type == SPELL_TYPE.TORNADO || type == SPELL_TYPE.RAISE;
            g.AddComponent<ParticleSystem>();
            var d = g.AddComponent<die>();
            d.spellType = type;
            d.damage = 20;
            d.waitTime = 3;
            d.curElement = name.StartsWith("Fire") ? ELEMENTS.FIRE : ELEMENTS.DARKNESS;
            return g;
        }

        /// <summary>The monsters' tree: die at 0 HP; attack the target within reach, once a cool-down;
        /// chase it within follow range (else EnemyController walks home).</summary>
        static readonly ExternalBehavior MonsterTree = new ExternalBehavior { name = "MonsterTree", Tasks = new[] { typeof(DieAtNoHealth), typeof(AttackInReach), typeof(ChaseInRange) } };

        sealed class DieAtNoHealth : Task
        {
            public override TaskStatus OnUpdate()
            {
                var enemy = GetComponent<EnemyController>();
                if (enemy.MonsterInformation.IsDead) return TaskStatus.Success;
                if (enemy.MonsterInformation.MyStats.statList[STATS.HP] > 0) return TaskStatus.Failure;
                enemy.Die();
                return TaskStatus.Success;
            }
        }

        sealed class AttackInReach : Task
        {
            float lastAttack = float.MinValue;

            public override TaskStatus OnUpdate()
            {
                var enemy = GetComponent<EnemyController>();
                if (enemy.NearestPlayer == null || Vector3.Distance(transform.position, enemy.NearestPlayer.transform.position) > enemy.DefaultStoppingDistance + 1f)
                    return TaskStatus.Failure;
                if (Time.time - lastAttack >= enemy.CoolDown)
                {
                    lastAttack = Time.time;
                    enemy.Rotate();
                    enemy.BasicAttack();
                }
                return TaskStatus.Success;
            }
        }

        sealed class ChaseInRange : Task
        {
            public override TaskStatus OnUpdate()
            {
                var enemy = GetComponent<EnemyController>();
                if (enemy.NearestPlayer == null || Vector3.Distance(transform.position, enemy.NearestPlayer.transform.position) > enemy.FollowRange)
                    return TaskStatus.Failure;
                enemy.Rotate();
                enemy.Move();
                return TaskStatus.Success;
            }
        }
    }
}
