/// <summary>
/// Fixed index positions for the fields of battle fire records, one nested class per record kind.
/// Every kind shares slot 0 (ActID) and slot 1 (FireID), so each nested layout starts at 2. The
/// same slot number means different things in different kinds: slot 7 is EffectLevel in ForAtk,
/// SkillID in ForSatAttack and ForStrafeAttack, and DstShip is 5 in ForScatter but 3 in
/// ForExtraDmg. A reader must pick the layout that matches the record kind before reading any slot
/// past 1.
/// </summary>
public class FireArrIndex
{
   public const int ActID = 0;//执行哪一批的战斗结果
   public const int FireID = 1;//该阶段攻击执行的顺序与唯一ID

   
   /// <summary>
   /// Attack record layout. ForStrafeAttack matches it through slot 6 and keeps WeaponType at 8,
   /// but puts SkillID at 7 and adds Index at 9.
   /// </summary>
   public class ForAtk
   {
      public const int WaitFireId = 2;
      public const int AtkShip = 3;//攻击船的动画id
      public const int DefShip = 4;//防守船的动画id
      public const int Damage = 5;//伤害值
      public const int DamageType = 6;//伤害类型
      public const int EffectLevel = 7;//特效层级  值高的放在上方显示
      public const int WeaponType = 8;//武器类型
   }
   /// <summary>
   /// Scatter layout. Slot 2 holds RelatedID here rather than the WaitFireId used at slot 2 by the
   /// attack, strafe, summon, explode-scatter, black-hole, connect and show-effect layouts.
   /// </summary>
   public class ForScatter
   {
      public const int RelatedID = 2;
      public const int AtkShip = 3;//发起源动画id
      public const int RelayShip = 4;//向其余动画id分散 关联id
      public const int DstShip = 5;//分散目标，如为空，则使用 RelayShip
      public const int Damage = 6;//伤害值
      public const int DamageType = 7;//伤害类型
   }
   
   public class ForBuff
   {
      public const int TarShip = 2;//状态作用的战舰
      public const int BuffID = 3;//buffId参考 EffectType
      public const int Value = 4;//buff影响力
      public const int Trigger = 5;//做出状态改变的战舰
      public const int Param = 6;
      public const int Appear = 7;//状态图标(0 增益，1 减益, 2 在开战结算后触发的状态效果)
   }
   
   /// <summary>
   /// Same shape as ForReduceHp: target at 2, damage at 3, trigger at 4.
   /// </summary>
   public class ForExplode
   {
      public const int TarShip = 2;
      public const int Damage = 3;//伤害值
      public const int Trigger = 4;//做出状态改变的战舰
   }
   
   public class ForReduceHp
   {
      public const int TarShip = 2;//状态作用的战舰
      public const int Damage = 3;//伤害值
      public const int Trigger = 4;//做出状态改变的战舰
   }
   
   /// <summary>
   /// ForHeal and ForAdvance share one shape: target at 2, amount at 3, trigger at 4.
   /// </summary>
   public class ForHeal
   {
      public const int TarShip = 2;
      public const int Heal = 3;
      public const int Trigger = 4;
   }

   public class ForAdvance
   {
      public const int TarShip = 2;
      public const int Value = 3;
      public const int Trigger = 4;
   }

   /// <summary>
   /// Same five-slot shape as ForMs: source, target, value, trigger, reason at 2 to 6.
   /// </summary>
   public class ForEnergy
   {
      public const int SrcShip = 2;
      public const int TarShip = 3;
      public const int Value = 4;
      public const int Trigger = 5;
      public const int Reason = 6;
   }

   /// <summary>
   /// Mirrors ForAtk through DamageType at 6, but slot 2 refers to another attack's FireID instead
   /// of a wait id, and slot 7 is SkillID.
   /// </summary>
   public class ForSatAttack
   {
      public const int RefFireID = 2;//引用的攻击fireID
      public const int AtkShip = 3;//攻击船的动画id
      public const int DefShip = 4;//防守船的动画id
      public const int Damage = 5;//伤害值
      public const int DamageType = 6;//伤害类型
      public const int SkillID = 7;//技能id
   }
   
   public class ForShield
   {
      public const int AtkShip = 2;
      public const int DefShip = 3;
      public const int ShieldValue = 4;
      public const int Trigger = 5;//做出状态改变的战舰
   }
   public class ForStrafeAttack
   {
      public const int WaitFireId = 2;
      public const int AtkShip = 3;//攻击船的动画id
      public const int DefShip = 4;//防守船的动画id
      public const int Damage = 5;//伤害值
      public const int DamageType = 6;//伤害类型
      public const int SkillID = 7;
      public const int WeaponType = 8;//武器类型
      /// <summary>
      /// Index 9 is the highest slot in any layout here, so a strafe record needs at least ten
      /// entries.
      /// </summary>
      public const int Index = 9;
   }
   public class ForSceneAction
   {
      public const int TarShip = 2;
      public const int Scene = 3;
   }

   public class ForEscapeShip
   {
      public const int TarShip = 2;
      public const int NewUuid = 3;
      public const int Hp = 4;
      public const int Trigger = 5;
   }

   /// <summary>
   /// Target comes before source here, as in ForExchange, unlike ForEnergy and ForMs, where SrcShip
   /// is at 2.
   /// </summary>
   public class ForShieldBreaker
   {
      public const int TarShip = 2;
      public const int SrcShip = 3;
      public const int ShieldValue = 4;
   }

   public class ForSummon
   {
      public const int WaitFireId = 2;
      public const int StartShip = 3;
      public const int NewUuid = 4;
      public const int EffectLevel = 5;
   }
   public class ForExchange
   {
      public const int TarShip = 2;
      public const int SrcShip = 3;
      
   }
   public class ForExplodeScatter
   {
      public const int WaitFireId = 2;
      public const int AtkShip = 3;//发起源战舰的动画id
      public const int RelayShip = 4;//向其余战舰分散 关联id
      public const int DstShip = 5;//分散目标
      public const int Damage = 6;//伤害值
      public const int DamageType = 7;//伤害类型
   }
   /// <summary>
   /// Has no wait slot, so every field sits one index lower than its ForAtk counterpart, for
   /// example Damage at 4 instead of 5.
   /// </summary>
   public class ForExtraDmg
   {
      public const int AtkShip = 2;//攻击船的动画id
      public const int DstShip = 3;//防守船的动画id
      public const int Damage = 4;//伤害值
      public const int DamageType = 5;//伤害类型
      public const int EffectLevel = 6;//特效层级  值高的放在上方显示
   }
   public class ForBlackHole
   {
      public const int WaitFireId = 2;
      public const int SrcShip = 3;
   }
   
   public class ForConnect
   {
      public const int WaitFireId = 2;
      public const int releaseShip = 3;
      public const int ShipA = 4;
      public const int ShipB = 5;
      public const int Appear = 6;
      public const int EffectLevel = 7;
   }
   
   public class ForHpMax
   {
      public const int releaseShip = 2;
      public const int DstShip = 3;
      public const int HpMaxDiff = 4;
   }

   public class ForHeroHead
   {
      public const int ReleaseShip = 2;
      public const int Cid = 3;
      public const int EffectLevel = 4;
   }

   public class ForOnceEffect
   {
      public const int TarShip = 2;
      public const int EffectID = 3;
      public const int Value = 4;
      public const int Trigger = 5;
   }

   public class ForShowEffect
   {
      public const int WaitFireId = 2;
      public const int SrcShip = 3;
      public const int DestPos = 4;
      public const int EffectId = 5;
      public const int OnlyId = 6;
      public const int Appear = 7;
   }

   public class ForMs
   {
      public const int SrcShip = 2;
      public const int TarShip = 3;
      public const int Value = 4;
      public const int Trigger = 5;
      public const int Reason = 6;
   }

   /// <summary>
   /// Its first slot is a destination id rather than a ship, followed by skill id and level.
   /// </summary>
   public class ForSupportSkill
   {
      public const int DestId = 2;
      public const int SkillId = 3;
      public const int SkillLv = 4;
   }
   
}
