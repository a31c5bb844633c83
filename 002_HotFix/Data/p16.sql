CREATE TABLE cfg_2109_end_reward (step, week, do_num, reward);
CREATE TABLE cfg_act (aid, priority, act_title, act_desc, no_end, show_reward, banner, pre_act, divide, icon, color);
CREATE TABLE cfg_act_20001_shop (id, step, type, itemid, need_point, need_token, count, count_limit, base_gold);
CREATE TABLE cfg_act_2003 (tid, name, day, show_seq, mission_group, mission_finish, click, reward, reward_value, need_count);
CREATE TABLE cfg_act_2003_reward (id, reward, need_value);
CREATE TABLE cfg_act_2034 (tid, mission_desc, mission_group, mission_finish, reward_total);
CREATE TABLE cfg_act_2037 (tid, step, desc, reward, type, mission_group, mission_finish, click);
CREATE TABLE cfg_act_2038 (tid, mission_desc, mission_finish, reward, need_count);
CREATE TABLE cfg_act_2046 (tid, mission_desc, rewards, box_exp, click);
CREATE TABLE cfg_act_2046_box (id, level, need_exp, rewards, min_step, max_step);
CREATE TABLE cfg_act_2048 (id, day, min_step, max_step, contents, captain_id);
CREATE TABLE cfg_act_2054 (id, mission_name, reward, need_count);
CREATE TABLE cfg_act_2058 (day, step, reward, other_reward);
CREATE TABLE cfg_act_2059_exchange (id, item, limit_times, min_step, max_step, cost_coin);
CREATE TABLE cfg_act_2059_lottery (id, item, rate_weight);
CREATE TABLE cfg_act_2060_box (tid, type, step, lv, scroll_count, items);
CREATE TABLE cfg_act_2071_shop (id, items, need_items, step);
CREATE TABLE cfg_act_2073 (id, type, step, goods, limit_buy_count, price, payment_id);
CREATE TABLE cfg_act_2075 (tid, reward, pos);
CREATE TABLE cfg_act_2081_reward (id, reward, step, cost, max_time);
CREATE TABLE cfg_act_2081_shop (id, items, need_gold);
CREATE TABLE cfg_act_2081_support (id, type, name, skill_desc, unlock_item, icon);
CREATE TABLE cfg_act_2081_support_arms (type, lv, skills, support_skills, attribute, desc_skills, skill_name, is_percentage, enhance_item, desc_count);
CREATE TABLE cfg_act_2081_task (tid, name, mission_group, mission_finish, reward, need_count);
CREATE TABLE cfg_act_2085_shop (id, items, need_gold);
CREATE TABLE cfg_act_2089 (id, max_lv, w_type, name, r_lv, condition_planet, condition_shape, reward_season, reward_nonseason, basereward);
CREATE TABLE cfg_act_2089_form (name, desc, castle_num, id);
CREATE TABLE cfg_act_2092_cost (pool_type, cost_item, cost_gold, lock_cost_item, lock_cost_gold);
CREATE TABLE cfg_act_2092_exchange (id, good, cost_item);
CREATE TABLE cfg_act_2095_equip (e_lv, e_type, up_condition, attribute);
CREATE TABLE cfg_act_2095_event (e_id, e_name, e_type, icon, desc, range, fight, weight_reward, rand_reward);
CREATE TABLE cfg_act_2095_task (tid, name, mission_group, mission_finish, need_count, reward, click);
CREATE TABLE cfg_act_2097_shop (id, lv, get_item, pos, cost_item, limit_times);
CREATE TABLE cfg_act_2106_task (tid, lv, name, reward, mission_group, is_main_mission, guide);
CREATE TABLE cfg_act_2108_area (id, step, rule_group, week_day, open_clock, desc, open_area, action_column);
CREATE TABLE cfg_act_2108_area_buff (id, step, skill_id, skill_desc, attribute, attr_desc, eff_area, is_percentage);
CREATE TABLE cfg_act_2108_boss_reward (id, step, boss_lv, attack_boss_num, reward);
CREATE TABLE cfg_act_2108_box_reward (id, step, need_key_num, need_gold, point, reward, rare_reward, rare_reward_pro, drop_rare_num, drop_rare_num2);
CREATE TABLE cfg_act_2108_equip (type, name, attr, icon, attr_desc, lv, qua, qua_param, up_condition);
CREATE TABLE cfg_act_2108_equip_skill (equip_type, icon, id, march_skill_param, need_march, qua, skill);
CREATE TABLE cfg_act_2108_equip_suit (qua, lv, action_ids, desc_params);
CREATE TABLE cfg_act_2108_monster (type, lv, step, w_monst, get_beacons, get_reward);
CREATE TABLE cfg_act_2108_person_reward (id, step, lv, need_point, reward);
CREATE TABLE cfg_act_2108_point_task (tid, name, mission_group, mission_finish, need_count, day_limit_count, point);
CREATE TABLE cfg_act_2108_reward (id, step, win_reward, lose_reward);
CREATE TABLE cfg_act_2108_stargate_move (id, left_times, area_group, cost_item);
CREATE TABLE cfg_act_2108_task (tid, name, type, lv, mission_group, mission_finish, need_count, reward);
CREATE TABLE cfg_act_2109_key_pool (id, limit_condi, need_items, pool_num, type);
CREATE TABLE cfg_act_2109_state_key_submit (submit_num, state_point_ratio, submit_person_num);
CREATE TABLE cfg_act_2110_boss (id, lv, live_ts, hp_param, w_monst, trigger_point, join_point, kill_point, drop_box_base_rate, hurt_box_rate, last_hit_box_rate, trigger_box_hit_num, join_box_hit_num);
CREATE TABLE cfg_act_2110_shop (id, items, need_item, limit_num);
CREATE TABLE cfg_act_2110_tili_shop (id, items, need_gold);
CREATE TABLE cfg_act_2111 (id, step, reward_sum, base_key_num, rob_pool_limit, pool_level_up, win_lose_reward_rate, contribution_param);
CREATE TABLE cfg_act_2112_soldier_team (main_lv, need_energy, need_time, one_soldier, step, sum_soldier, team_num, acc_time_gold);
CREATE TABLE cfg_act_2114_gift (contents, desc, id, pay_id, price_gold, purchase_limit, type);
CREATE TABLE cfg_act_2114_pool (id, items, big_prize);
CREATE TABLE cfg_act_2114_shop (id, items, limit_num, need_items);
CREATE TABLE cfg_act_2115_gift (id, desc, type, purchase_limit, price_gold, pay_id, contents);
CREATE TABLE cfg_act_2115_pool (id, items, special_tag);
CREATE TABLE cfg_act_2115_shop (id, items, need_items, limit_num);
CREATE TABLE cfg_act_2117_shop (id, items, need_items, step);
CREATE TABLE cfg_act_2118_gift (contents, desc, id, pay_id, price_gold, purchase_limit, type);
CREATE TABLE cfg_act_2118_normal_reward (id, limit_count, rate, reward, step);
CREATE TABLE cfg_act_2118_super_reward (id, need_point, reward, step);
CREATE TABLE cfg_act_2118_task (click, day, mission_finish, mission_group, name, need_count, reward, tid);
CREATE TABLE cfg_act_xksr_shop (id, itemid, step, reward, buy_itemid, reduce_buy_gold, max_gold, count, name);
CREATE TABLE cfg_all_buff (id, desc, buff_type, param_type, data_com, commander_add, caption_add, tech_add, building_add, item_buff_add, base_type);
CREATE TABLE cfg_armed_battle (id, name, stage, monst, reward1, reward2);
CREATE TABLE cfg_armed_buff (id, name, desc, icon, type);
CREATE TABLE cfg_armed_equip (id, captain_id, captain_lv, captain_qua, radar_id, link_radar_id);
CREATE TABLE cfg_armed_random (id, stage, is_buff, reward, name, type);
CREATE TABLE cfg_armed_shop (id, type, sell_item, cost_item);
CREATE TABLE cfg_autonomous_fleet_intellect (desc, icon, id, name1, name2, type, unlock_cost_crystal, unlock_need_id, unlock_step);
CREATE TABLE cfg_autonomous_fleet_intellect_lv (desc, exp, id, lv, next_lv_desc, skill_action, tips);
CREATE TABLE cfg_autonomous_fleet_intellect_up (add_exp, add_exp_fixed, critical_rate, lv, need_time_crystal, need_time_crystal2_fixed);
CREATE TABLE cfg_autonomous_fleet_intellect_up_mission (mission_desc, mission_finish, mission_group, need_count, reward, tid);
CREATE TABLE cfg_battle_coin_shop (id, items, limit_num, limit_num_upgrade, need_item, need_mission_id, need_shop_lv, plating_equip_type_roll, plating_num_roll, plating_qua_roll, step);
CREATE TABLE cfg_battle_coin_shop_lv (lv, need_prospers_lv);
CREATE TABLE cfg_battle_coin_shop_mission (click, mission_desc, mission_finish, mission_group, need_count, tid);
CREATE TABLE cfg_battle_ship (ship_id, name, type, display, qua, battle_weight, ship_trait, itemid, first_atk_ts, atk_interval, desc, turn_to_item_num, itemno, equip_slot_type, stat_mod, step_item_num_set, begin_stat_lv, hit, miss, equip_slot_lv, score, get_ways, special_tag, collect_point, full_level_reward);
CREATE TABLE cfg_buff_keyword (id, name_up, name_down, desc_up, desc_down, icon_up, icon_down, is_percentage, prop_type, merge_id);
CREATE TABLE cfg_building_unlock (building_pos, unlock_item, open_condition, unlock_condition, base_condition);
CREATE TABLE cfg_captain (id, ship_type, name, description, summons_count, upgrade_qua_medal, skill_group, open_lv, summons_itemid, img_head, img_head_clear, img_stand, sect, skill_qua, radar_recommend, put_in_type, qua_tip, is_hide);
CREATE TABLE cfg_captain_group (id, name, condition, "group", attr);
CREATE TABLE cfg_captain_group_skill (sid, lv, type, attribute, value, is_percent, target, dec);
CREATE TABLE cfg_captain_sect (id, description, captains_library, captain_tactics2, captain_tactics3, captain_tactics4, captain_tactics5, captain_tactics6, sect_desc, icon);
CREATE TABLE cfg_captain_ship (ship_id, captain_id, attribute, skill);
CREATE TABLE cfg_captain_skill (lv, id, type, name, description, value, attribute, target, is_percentage, tips, icon, skill_tag);
CREATE TABLE cfg_captain_story (id, type, weight, reward_num);
CREATE TABLE cfg_captain_temporary_card (id, captain_id, quality, lv, reward, tips);
CREATE TABLE cfg_castle_build_extra_reward (lv, step, extra_collect_reward);
CREATE TABLE cfg_castle_crystal_dev_lv (lv, step, desc, extra_collect_reward);
CREATE TABLE cfg_castle_crystal_npc_lv (castle_lv, npc_lv, need_items);
CREATE TABLE cfg_castle_output (pos_x, pos_y, w_lv, w_type, w_produce, w_produce_type, next_lv, need_castle_lv, next_lv_reward, need_item, base_reward, gain_shop_reward, contribute, build_exp);
CREATE TABLE cfg_castle_output_crystal (castle_lv, crystal_sum, crystal_recovery, crystal_recovery_base, defense_recovery, crystal_down, team_limit, repair_need_gold, need_tili, reward_face, collect_need_crystal, collect_need_face, repair_ts, user_lv_limit, extra_produce_pool, extra_produce_pool_no_season);
CREATE TABLE cfg_castle_output_exp (castle_lv, user_lv, add_exp);
CREATE TABLE cfg_castle_output_step_reward (castle_id, castle_lv, step, produce_num, produce_rare_num, produce_item, produce_rare_item, plating_qua_roll, plating_equip_type_roll, plating_num_roll);
CREATE TABLE cfg_chief_rights (id, job0, job1, job2, job3, job5, note);
CREATE TABLE cfg_coating (id, name, icon, display, ts, forever, need_part_id, need_part_num, attribute, desc, desc_value, desc_list);
CREATE TABLE cfg_commander_equip (id, slot, type, need_lv, qua, attribute, desc_value, desc_list, e_name, need_item, icon, make_time, map_step);
CREATE TABLE cfg_department (id, name, icon, skill_unlock_node, need_match_count, skill_id, desc, type);
CREATE TABLE cfg_department_buy (id, cost_gold, items);
CREATE TABLE cfg_department_node (id, dept_id, round, pos_x, pos_y, active_item, attribute, target_ship_type, icon, desc);
CREATE TABLE cfg_dungeon_monst (ship_id, name, type, display, qua, ship_lv, atk_interval, atk_weapon, first_atk_ts, battle_weight, skill_ids, boss_skills, monst_equip);
CREATE TABLE cfg_emergency (id, qua, pool_type, type, name, last_ts, need_ts, desc, cost_item, icon);
CREATE TABLE cfg_emergency_explore (id, need_ts);
CREATE TABLE cfg_emergency_lv (lv, rebel_mid, chip_limit, mission_limit);
CREATE TABLE cfg_emergency_space_time_shop (id, lv, good, weight, isspecial, ori_cost, cost, "limit");
CREATE TABLE cfg_emergency_urgent_task_npc_monst (id, eid, lv, monsts, reward);
CREATE TABLE cfg_emergency_urgent_task_reward (id, lv, reward, weight);
CREATE TABLE cfg_enhance_tag (tag, icon, name);
CREATE TABLE cfg_entrust_pool (id, reward, type, num);
CREATE TABLE cfg_entrust_ship (seq_ship, ship_id);
CREATE TABLE cfg_equip (id, type, name, desc, model, cannon, laser, missile, plane, armor, shield, anti_aircraft, hp, needitem, icon, icon2);
CREATE TABLE cfg_equip_enhance (hid, id, type, lv, showlv, ulevel, needs, attribute_group, stat, time, resolve_item, next_hid, tag, desc, desc_action);
CREATE TABLE cfg_fake_help ("index", min, max, count, ulv);
CREATE TABLE cfg_fight (ship_type, cannon, missile, laser, plane, armor, shield, anti_aircraft, hp);
CREATE TABLE cfg_fission_action (id, type, action_condition, effect_condition, actions, tips, action_tips);
CREATE TABLE cfg_fission_matrix_stat (id, name, action_group, type, desc, stat);
CREATE TABLE cfg_fission_mission (tid, level, mission_desc, mission_finish, mission_group, need_count, click, reward);
CREATE TABLE cfg_fission_quick_install (id, cost_coin1, cost_coin2, cost_card, precise_match, desc, cost_device_box, particle_num);
CREATE TABLE cfg_fission_shop (id, name, type, show_type, cost, shop_level, action_ids, start_condition, base_particle, max_particle, action_desc, start_desc, enhance, rate);
CREATE TABLE cfg_fission_start_condition (id, type, "limit", count);
CREATE TABLE cfg_func_attr (name, value);
CREATE TABLE cfg_gift_goal (id, name, desc, contents, appear_condition, finish_condition, limit_time, refresh_period);
CREATE TABLE cfg_gift_package (id, name, desc, price_gold, "order", vip_level, limit_time, contents, review_name, present, type, interface_type, suit_type, buy_desc, captain_id, code, step, pay_id, page_type, original_price, points);
CREATE TABLE cfg_help (id, type);
CREATE TABLE cfg_icon_open (id, area, user_lv, mission_id, open_step);
CREATE TABLE cfg_item (itemid, stack, type, show_seq, usage, use_desc, use_num, qua, issell, sellcoin, show_in_bag, icon1, icon2, icon3, name, desc);
CREATE TABLE cfg_item_buff (itemid, item_use_id, buff);
CREATE TABLE cfg_item_chat_title (id, limit_ts, tips, title, icon1, icon2, outline);
CREATE TABLE cfg_item_get (id, path, icon);
CREATE TABLE cfg_item_path (pid, title, desc, btn_desc, icon, appear_condition, guide, priority, path_can_get, btn_color);
CREATE TABLE cfg_item_plating (id, name, suit_id, attr_entrys, limit_equip_type, break_return_item, extra_cost_item, qua);
CREATE TABLE cfg_item_plating_attr_entry (id, name, limit_equip_type, min_equip_qua, attr, attr_skill_action, desc);
CREATE TABLE cfg_item_plating_roll (id, roll_pool, cost_item);
CREATE TABLE cfg_item_plating_suit (id, name, min_suit_num, attr, attr_skill_action, desc);
CREATE TABLE cfg_item_price (itemid, price);
CREATE TABLE cfg_item_use (itemid, items);
CREATE TABLE cfg_item_way (itemid, way1_icon, way2_icon, way3_icon, way1_param, way2_param, way3_param, way1_limit, way2_limit, way3_limit, way4, way4_icon, way4_param, way4_limit);
CREATE TABLE cfg_lang_translate (id, lang_code, auto_trans, name);
CREATE TABLE cfg_legend_pirate (pirate_type, pirate_level, name, cost_num, legend_info);
CREATE TABLE cfg_lv_barr (barr_lv, place, type, barr_speed, barr_max, barr_time, free_queue, button);
CREATE TABLE cfg_lv_barr_upgrade (lv, ulv, total_ts, need_item, tip_ulv);
CREATE TABLE cfg_lv_building (building_level, building_type, place, need_metal, need_crystal, need_energy, need_golditem, need_time, auto_seq, need_building_limit, need_user_lv, desc3);
CREATE TABLE cfg_lv_building_desc (building_type, place, desc, desc2, desc3);
CREATE TABLE cfg_lv_building_func (lv, help_num, team_fleet_count, ship_move_rate, commander_equip_speed_rate, moon_building_speed_rate, moon_tech_speed_rate, capture_rate, capture_num_limit);
CREATE TABLE cfg_lv_building_func_place (lv, place, capture_rate, capture_num_limit);
CREATE TABLE cfg_lv_captain_train (lv, exp, free_limit, free_tips, paid_limit, paid_tips);
CREATE TABLE cfg_lv_fission_shop (lv, unlock_slot);
CREATE TABLE cfg_lv_gold_barr (place, type, g_lv, g_add_max, need_gold);
CREATE TABLE cfg_lv_office (office_lv, office_name, office_desc, need_item, need_face, icon, att_mod);
CREATE TABLE cfg_lv_planet_build (pos_x, pos_y, build_lv, exp, w_produce, w_produce_type, desc, gain_shop_reward);
CREATE TABLE cfg_lv_radar_shop (lv, exp);
CREATE TABLE cfg_lv_res (building_type, building_level, output_hour);
CREATE TABLE cfg_lv_role (role_lv, role_exp, tili_buy, remind, desc, reward, talent_point, equip_num);
CREATE TABLE cfg_lv_ship (lv, type, exp);
CREATE TABLE cfg_lv_ship_dock_expansion (lv, need_gold, place);
CREATE TABLE cfg_lv_shop (lv, exp, tili_buy, building_ts, battle_return, skip_fight, swap_mission, auto_kill_pirate_limit, talk, accel_fight, desc, vip_gift_code);
CREATE TABLE cfg_lv_state (lv, season, exp, store_metal, store_crystal, population, mission_castle, need_count, next_need_item);
CREATE TABLE cfg_lv_store (store_lv, fight_mod, store_max);
CREATE TABLE cfg_lv_strategy_weapon (type, lv, item_need, attribute_lv, add_exp, star_need);
CREATE TABLE cfg_lv_warning_tower (lv, day, num);
CREATE TABLE cfg_lv_yard (lv, ship_num, repair_cost, upgrade_cost, ship_lv_max, ship_qua_max, defense_units_num, defense_units_num_1, defense_units_num_2, defense_units_num_3);
CREATE TABLE cfg_lv_yard_shield (lv, shield_max, upgrade_speed, cost_soldier);
CREATE TABLE cfg_mail (id, type, out_title, out_desc, in_title, in_desc);
CREATE TABLE cfg_manufactory (eid, quality, type, showlv, uselv, maketime, needitem, needmetal, resolveitem, resolve_blueprint);
CREATE TABLE cfg_map_priates (circle, land_type, land_lv, number, special_pirate_flag, step);
CREATE TABLE cfg_matrix_plan_ex (id, reward, particle_num);
CREATE TABLE cfg_matrix_plan_gift (id, name, description, content, particle_num, need_gold);
CREATE TABLE cfg_matrix_plan_mission (tid, step, type, mission_desc, mission_group, mission_finish, reward, need_count, condition_week, weight);
CREATE TABLE cfg_matrix_plan_prize (id, exp, prize_free, prize_pro, special);
CREATE TABLE cfg_milestone (id, "index", type, mission_group, mission_finish, desc, need_count);
CREATE TABLE cfg_milestone_desc ("index", type, milestone_name, icon, reward, reward_presenter, pos);
CREATE TABLE cfg_mission (tid, name, mission_desc, reward, if_main_mission, click, tid_need, tid_need2, show_seq, show_create, flow_finish, auto_get, show_in_world, need_count, finger_sec, type, chapter);
CREATE TABLE cfg_mission_chapter (tid, name, func, icon, type, guide);
CREATE TABLE cfg_monst (ship_id, name, type, display, qua, ship_lv, atk_weapon, first_atk_ts, battle_weight, skill_ids, show_skills);
CREATE TABLE cfg_nation_prospers_build (bcount, need_items, reward_items, reward_items_up, reward_prospers, reward_prospers_up);
CREATE TABLE cfg_nation_prospers_lv (lv, need_prospers);
CREATE TABLE cfg_nation_prospers_lv_mission (lv, mission_desc, mission_finish, mission_group, need_count, tid);
CREATE TABLE cfg_nation_prospers_privilege (desc, func_param, func_type, id, lv);
CREATE TABLE cfg_nation_tactical (id, name, lv, type, need_prospers_lv, need_time, need_item, cost_item, attribute, desc_value, condition, desc_list, icon, need_tid, need_pre_id);
CREATE TABLE cfg_nation_tactical_product (id, name, need_ts, need_item, desc, get_item, icon, product_by);
CREATE TABLE cfg_npc_castle_name (pos_x, pos_y, world_pos, castle_level, planet_name, area_name, castle_type_name);
CREATE TABLE cfg_odyssey_package (id, name, desc, id_price_level);
CREATE TABLE cfg_odyssey_plan_prize (id, exp, prize_free, prize_pro);
CREATE TABLE cfg_particle_matrix_stat (id, name, matrix_name, stat, action_group, desc, icon1, icon2, icon3);
CREATE TABLE cfg_payment (id, price_cn, value, value_oversea, name, desc, present, ext_items, qua, price_us, id_price_level, points);
CREATE TABLE cfg_radar (id, name, main_attr_group, extra_attr_group, quailty, extra_min_num, extra_max_num, extra_limit_num, upgrade_max_level, split_material, split_wave, icon, icon2, slot, desc);
CREATE TABLE cfg_radar_attribute (id, name, min_quality, max_quality, ori_stats, upgrade_add, condition, rate, desc, _tips, tips, type, icon, place, main_attr_desc, unsuit_info, desc_params);
CREATE TABLE cfg_radar_shop (id, type, sell_item, rate, cost_item, place, shop_exp, shop_level_limit);
CREATE TABLE cfg_radar_upgrade (upgrade_lv, need_wire, value_add_rate, extra_upgrade, return_wire);
CREATE TABLE cfg_rebel_dungeon (mid, mname, pos, monst, sign, m_get_first, type, chapter, ship_reward, unlock_pos, sign_chapter_group, power_up_way);
CREATE TABLE cfg_rebel_exchange (id, exchange_item, need_item);
CREATE TABLE cfg_rebel_power_up (id, name, type, type_name, icon);
CREATE TABLE cfg_rebel_pursuit_good (id, good, cost);
CREATE TABLE cfg_rebel_pursuit_monst (id, p_type, w_type, w_lv, w_monst, name, condition, reward);
CREATE TABLE cfg_rebel_pursuit_resource_free (lv, metal_num, crystal_num, energy_num);
CREATE TABLE cfg_rebel_pursuit_resource_gold (id, cost, add_metal_num, add_crystal_num, add_energy_num);
CREATE TABLE cfg_rebel_pursuit_shop (mid, shop_lv, goods, step);
CREATE TABLE cfg_rebel_schedule (mid, reward_client, rand_reward_client);
CREATE TABLE cfg_rebel_star_reward (gid, star_count, reward);
CREATE TABLE cfg_remain (type_id, tactic_init_qua, exp, priority, action_type);
CREATE TABLE cfg_remain_buff (buff_id, name, buff_desc, condition, action, icon, disappear_action, disappear_condition, "limit", buff_type);
CREATE TABLE cfg_remain_display (id, type, shop_lv, map_step, qua, show_remain, show_open_remain, name);
CREATE TABLE cfg_remain_link_skill (id, desc, skill_params, remain_lv);
CREATE TABLE cfg_remain_pool (lv, exp);
CREATE TABLE cfg_remain_shop (id, "index", remain_set, weight, fix_base, fix_inc);
CREATE TABLE cfg_remain_tactic (mtid, lv, type, name, action_condition, action, desc, desc2, cd, duration, exp, icon, use_item, tips);
CREATE TABLE cfg_remain_tactic_shop (id, type, sell_item, cost_item, base_rate, shop_level_rate, max_rate, shop_level_limit, shop_exp, discount1, discount2, discount3, discount4);
CREATE TABLE cfg_ship_collect_point (qua, lv, point, ori_status, desc, desc_params);
CREATE TABLE cfg_ship_display (id, fix_base, fix_inc, show_ship, get_itemid, gold, gold_ten, begin_unlock_lv, show_unlock_lv, unlock_base_lv, desc1, desc2, desc2_color, desc3, desc4, desc5, progress_max);
CREATE TABLE cfg_ship_dock (lv, place, training_room_num, show_expansion);
CREATE TABLE cfg_ship_qua (qua_id, ship_qua_mod, ship_qua_step_mod, ship_qua_mod2, ship_qua_step_mod2);
CREATE TABLE cfg_ship_shop_unlock (ship_id, "index", ship_display_id, basedegree, gold, unlock_odds, unit_num, rewards, unit_pos, user_lv);
CREATE TABLE cfg_ship_stage (ship_id, stage, shield, anti_aircraft, hp, cannon, laser, missile, plane, stage_ts, qua);
CREATE TABLE cfg_ship_tech_clone (id, type, ship_id, name, condition, desc, pro_id, cannon, laser, missile, plane, shield, anti_aircraft, hp, need_qua);
CREATE TABLE cfg_ship_trait (id, fire, armor, shield, anti_aircraft, hp_max);
CREATE TABLE cfg_skill_tips (id, name, desc);
CREATE TABLE cfg_slxf (tid, step, mission_desc, mission_group, mission_finish, reward, need_count, condition, weight, click);
CREATE TABLE cfg_soldier (tech_lv, place, cost_energy);
CREATE TABLE cfg_star_pick (id, next_id, u_lv, next_rate, cost, chip_qua_pool, food_qua_pool);
CREATE TABLE cfg_star_pick_room (rid, sect_pool, today_free_num, pick_num);
CREATE TABLE cfg_state_build (lv, season, build, metal, crystal, energy, exp, face);
CREATE TABLE cfg_state_mission (tid, step, type, mission_desc, mission_group, mission_finish, reward_exp, reward_res, reward_other, need_count, condition, weight, click, point_remind);
CREATE TABLE cfg_state_mission_daily_exp (id, exp, step, lv, reward, odyssey_reward);
CREATE TABLE cfg_state_rank_reward (min_rank, max_rank, reward);
CREATE TABLE cfg_state_reward (id, type, count, reward);
CREATE TABLE cfg_strategy_weapon (id, type, star, name, desc, attribute, icon, need_fragment);
CREATE TABLE cfg_support_skill (id, lv, name, skill, icon, desc);
CREATE TABLE cfg_supremacy_building (id, name, icon, type, duration, use_count, description, "unique", need_point, condition, condition_desc, condition_place_desc);
CREATE TABLE cfg_supremacy_fortress_lv (type, lv, value, need_point, description, is_percentage);
CREATE TABLE cfg_supremacy_rank_reward (id, step, min_rank, max_rank, reward);
CREATE TABLE cfg_supremacy_reward (id, lv, reward, rare_reward, rare_reward_lv, condition, type, step, drop_rare_num, extra_drop_num);
CREATE TABLE cfg_talent (id, level, buff, upgrade_buff, qua, building_type, building_level, power_num);
CREATE TABLE cfg_talk_limit (id, user_lv, shop_lv);
CREATE TABLE cfg_team_chip (id, slot, suit_id, main_attr_group, hide_skill_group, skill_group, base_attr1_group, base_attr2_group, base_attr3_group, base_attr4_group, quality, max_level, captain_group, sect, sect2, icon, is_dog_food, name, reform_code);
CREATE TABLE cfg_team_chip_attribute (id, lv, type, quality, name, desc, desc_params, client_buff_type);
CREATE TABLE cfg_team_chip_food (split_exp, quality);
CREATE TABLE cfg_team_chip_lv (exp, split_exp, lv, quality);
CREATE TABLE cfg_team_chip_material_cost (qua, cost_material);
CREATE TABLE cfg_team_chip_material_exchange (qua, get_material);
CREATE TABLE cfg_team_chip_reform_cost (need_item, qua);
CREATE TABLE cfg_tech (tid, ttype, tname, blvneed, tidneed, tlv, needtime, needitem, totalstep, tdesc, tvalue, icon, is_building_related);
CREATE TABLE cfg_throne_commander (lv, exp, wall_ship_nc_lv4, gather_ship_nc_lv4, gather_ship_nc_lv5, gather_ship_nc_lv6, radar_open, wall_ship_nc_lv5, wall_ship_nc_lv6, ship_nc_lv6);
CREATE TABLE cfg_thronehall (id, _name, name, _monster_name, monster_name, desc, type, param, monster_id, monster_num, monster_lv);
CREATE TABLE cfg_user_map_res (resid, land_type, land_lv, need_ts, output, cost, limit_count, prior_type, name, name_type, desc, delay);
CREATE TABLE cfg_vip_shop (id, itemid, type, gift_contents, place, name, desc, count, reduce_buy_gold, max_gold, gold_inc, condition, shop_lv_max_buy, buy_itemid, group_exchange);
CREATE TABLE cfg_wild (w_type, w_lv, w_monst, w_monst_hire, w_one_get_type, w_one_get, update_ts, w_first_get_type, w_first_get, atk_time, protect_time, refresh_legend_or_terrain, graph_param);
CREATE TABLE cfg_work_shop (team_type, product_need, produce_time, blv_need, graph_qua, product_need_material, product_need_material_num, show_item_out_num, base_produce_speed, single_people_produce_speed);
CREATE TABLE cfg_work_shop_resolve (id, qua, need_item, resolve_item, resolve_increase);
CREATE TABLE cfg_world_boss_challenge_mission (tid, boss_type, desc, task_level, exp, need_count, mission_group, mission_finish, day_type, reward, click);
CREATE TABLE cfg_world_compass (type, name, land_type, icon);
CREATE TABLE cfg_world_compass_land_lv (circle, land_type, min_lv, max_lv, name);
CREATE TABLE cfg_world_mission_detail (tid, mission_advise, mission_desc, mission_desc2);
CREATE TABLE cfg_wreckage_reform (wreckage_obj_id, wreckage_ids, main_lv, user_lv, cost_wreckage, desc, desc2);
INSERT INTO cfg_nation_prospers_lv VALUES (0, 0);
INSERT INTO cfg_lv_ship VALUES (1, 1, 0);
INSERT INTO cfg_icon_open VALUES (37, 0, 0, 0, 0);
INSERT INTO cfg_func_attr VALUES ('female_captain_free_charge_num', '0');
INSERT INTO cfg_mission_chapter VALUES (2, '', '', '', 2, '');
INSERT INTO cfg_mission_chapter VALUES (0, '', '', '', 1, '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 0, 1, '', 'Area', '');
INSERT INTO cfg_talent VALUES (1001, 1, 0, 0, 0, 10, 1, 0);
-- city: the buildings of the main base (place 0), levels 1 and 2; their descriptions
INSERT INTO cfg_lv_building VALUES (1, 6, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 6, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 7, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 7, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 8, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 8, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 9, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 9, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 10, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 10, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 11, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 11, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 12, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 12, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 13, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 13, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 14, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 14, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 15, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 15, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 16, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 16, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 17, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 17, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 20, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 20, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 21, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 21, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 26, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 26, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 28, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 28, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 30, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 30, 0, 100000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 45, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 45, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 50, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 50, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 51, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 51, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 1, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 1, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 2, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 2, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 3, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 3, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building_desc VALUES (6, 0, '研究中心', '研究中心', '');
INSERT INTO cfg_lv_building_desc VALUES (7, 0, '战舰工厂', '战舰工厂', '');
INSERT INTO cfg_lv_building_desc VALUES (8, 0, '军港', '军港', '');
INSERT INTO cfg_lv_building_desc VALUES (9, 0, '商城', '商城', '');
INSERT INTO cfg_lv_building_desc VALUES (10, 0, '指挥中心', '指挥中心', '');
INSERT INTO cfg_lv_building_desc VALUES (11, 0, '雷达站', '雷达站', '');
INSERT INTO cfg_lv_building_desc VALUES (12, 0, '战略科工所', '战略科工所', '');
INSERT INTO cfg_lv_building_desc VALUES (13, 0, '军备实验室', '军备实验室', '');
INSERT INTO cfg_lv_building_desc VALUES (14, 0, '大使馆', '大使馆', '');
INSERT INTO cfg_lv_building_desc VALUES (15, 0, '裂变空间站', '裂变空间站', '');
INSERT INTO cfg_lv_building_desc VALUES (16, 0, '警戒塔', '警戒塔', '');
INSERT INTO cfg_lv_building_desc VALUES (17, 0, '船坞', '船坞', '');
INSERT INTO cfg_lv_building_desc VALUES (20, 0, '空间隧道', '空间隧道', '');
INSERT INTO cfg_lv_building_desc VALUES (21, 0, '兵营', '兵营', '');
INSERT INTO cfg_lv_building_desc VALUES (26, 0, '星际议会', '星际议会', '');
INSERT INTO cfg_lv_building_desc VALUES (28, 0, '材料工厂', '材料工厂', '');
INSERT INTO cfg_lv_building_desc VALUES (30, 0, '仓库', '仓库', '');
INSERT INTO cfg_lv_building_desc VALUES (45, 0, '舰长之家', '舰长之家', '');
INSERT INTO cfg_lv_building_desc VALUES (50, 0, '星狱', '星狱', '');
INSERT INTO cfg_lv_building_desc VALUES (51, 0, '星海奇观', '星海奇观', '');
INSERT INTO cfg_lv_building_desc VALUES (1, 0, '金属矿场', '金属矿场', '');
INSERT INTO cfg_lv_building_desc VALUES (2, 0, '晶体矿场', '晶体矿场', '');
INSERT INTO cfg_lv_building_desc VALUES (3, 0, '能源矿场', '能源矿场', '');
INSERT INTO cfg_lv_barr VALUES (1, 0, 0, 10, 100, 60, 1, 0);
INSERT INTO cfg_lv_barr VALUES (2, 0, 0, 10, 200, 60, 1, 0);
INSERT INTO cfg_lv_store VALUES (2, 10, 200000);
INSERT INTO cfg_lv_yard_shield VALUES (1, 1000, '100|3600', 10);
INSERT INTO cfg_lv_yard_shield VALUES (2, 2000, '200|3600', 20);
INSERT INTO cfg_func_attr VALUES ('free_repair_yard_field_count', '1');
INSERT INTO cfg_func_attr VALUES ('gold_repair_yard_field', '10|100');
INSERT INTO cfg_item VALUES (3, 0, 0, 3, 0, '', 0, 1, 0, 0, 0, 'item_3', '', '', '能源', '');
INSERT INTO cfg_item VALUES (40, 0, 0, 40, 0, '', 0, 3, 0, 0, 0, 'item_40', '', '', '探索能量', '');
INSERT INTO cfg_chief_rights VALUES (8, 0, 1, 1, 0, 0, '审批入盟申请');
-- city: the main menu's buttons (area 4: chat, world, base, fleet, mail, bag, setting, rank, state, stages, VIP team, sect, star sea; the more button 35 is laid out, area 0) and the quick buttons (area 2: activity, gift, season)
INSERT INTO cfg_icon_open VALUES (16, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (17, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (28, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (20, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (21, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (22, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (23, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (24, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (31, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (36, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (40, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (35, 0, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (44, 4, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (13, 2, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (38, 2, 1, 0, 0);
INSERT INTO cfg_lv_role VALUES (1, 100, 0, 0, '', '', 0, 12);
-- activities
INSERT INTO cfg_act VALUES (2054, 20, '司令的任务', '完成任务后由司令领取奖励', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2056, 10, '基地迁移', '将基地迁移到联盟司令所在区域', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2058, 5, '每日签到', '每天登录签到领取奖励', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act_2054 VALUES (1, '联盟成员达到10人', '20001|1', 10);
-- ships
INSERT INTO cfg_ship_qua VALUES (1, 1, 0.1, 1, 0.1);
INSERT INTO cfg_ship_qua VALUES (2, 1.2, 0.1, 1.2, 0.1);
INSERT INTO cfg_lv_yard VALUES (1, 10, 1, 1, 10, 2, 1, 1, 1, 1);
INSERT INTO cfg_talent VALUES (2001, 1, 300, 60, 0, 6, 1, 0);
-- research
INSERT INTO cfg_tech VALUES (1001, 1000, '晶体开采', '6|1', 0, 1, 600, '', 2, '晶体产量提高5%', 5, 'tech_1000', '');
INSERT INTO cfg_tech VALUES (1002, 1000, '晶体开采', '6|1', 1001, 2, 1200, '', 2, '晶体产量提高10%', 10, 'tech_1000', '');
INSERT INTO cfg_tech VALUES (2001, 2000, '金属冶炼', '6|1', 0, 1, 600, '1|50000', 2, '金属产量提高5%', 5, 'tech_2000', '');
INSERT INTO cfg_tech VALUES (12001, 12000, '舰船攻击', '6|10', 0, 1, 3600, '1|1000', 3, '舰船攻击提高2%', 2, 'tech_12000', '');
INSERT INTO cfg_lv_role VALUES (2, 200, 0, 0, '', '', 1, 24);
-- items and shops
INSERT INTO cfg_item VALUES (20001, 999, 202, 2, 1, '获得{0}合金', 1000, 2, 0, 0, 1, 'item_20001', '', '', '合金箱', '使用后获得1000合金');
INSERT INTO cfg_item VALUES (70001, 999, 1, 1, 2, '开启{0}个宝箱', 1, 3, 0, 0, 1, 'item_70001', '', '', '资源宝箱', '使用后获得合金和水晶');
INSERT INTO cfg_item VALUES (17001, 999, 1, 3, 0, '', 0, 1, 0, 0, 1, 'item_17001', '', '', '基础材料', '用于建造');
INSERT INTO cfg_item_use VALUES (70001, '1|1000,2|1000');
-- chat, mail, rank
INSERT INTO cfg_talk_limit VALUES (6, 1, 0);
INSERT INTO cfg_mail VALUES (101, 1, 'Supply crate', 'Your supply crate has arrived.', 'Supply crate', 'Commander, your supply crate is attached.');
INSERT INTO cfg_mail VALUES (102, 1, 'Welcome', 'Welcome aboard, commander.', 'Welcome', 'Welcome aboard, commander. Good luck out there.');
INSERT INTO cfg_mail VALUES (201, 2, 'Battle report', 'Your fleet fought the pirates.', 'Battle report', 'Your fleet fought the pirates.');
INSERT INTO cfg_item VALUES (14001, 999, 1, 1, 0, '', 0, 2, 0, 0, 1, '', '', '', 'Interstellar broadcast', 'Sends a message to the whole galaxy.');
INSERT INTO cfg_talk_limit VALUES (5, 1, 0);
-- fleets and captains
INSERT INTO cfg_tech VALUES (15001, 15000, 'Auto Repair', '6|1', 0, 1, 0, '', 1, '', 0, '', 0);
-- base facilities
INSERT INTO cfg_lv_store VALUES (1, 10, 100000);
INSERT INTO cfg_lv_warning_tower VALUES (1, 3, 20);
-- gifts, recharge and VIP
INSERT INTO cfg_payment VALUES (20071, '30', 300, 300, '月卡', '每天可领取100氪晶', '', '', 4, '4.99', 20071, 0);
INSERT INTO cfg_payment VALUES (20091, '6', 60, 60, '60氪晶', '', '', '', 1, '0.99', 20091, 0);
INSERT INTO cfg_payment VALUES (20092, '30', 300, 300, '300氪晶', '', '', '10|30', 2, '4.99', 20092, 0);
INSERT INTO cfg_payment VALUES (20093, '68', 680, 680, '680氪晶', '', '', '10|80', 3, '9.99', 20093, 0);
INSERT INTO cfg_payment VALUES (20095, '198', 1980, 1980, '1980氪晶', '', '', '10|300', 4, '29.99', 20095, 0);
INSERT INTO cfg_payment VALUES (20096, '648', 6480, 6480, '6480氪晶', '', '', '10|1200', 5, '99.99', 20096, 0);
INSERT INTO cfg_lv_shop VALUES (0, 0, 0, 0, 0, 0, 0, 0, 0, 0, '', 0);
INSERT INTO cfg_lv_shop VALUES (1, 100, 1, 60, 0, 0, 0, 0, 0, 0, '建造时间减少1分钟', 0);
INSERT INTO cfg_lv_shop VALUES (2, 500, 2, 300, 0, 1, 0, 0, 0, 0, '建造时间减少5分钟\n可跳过战斗', 0);
INSERT INTO cfg_act VALUES (2111, 30, '电磁风暴', '争夺信号流并转化为密钥', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act_2111 VALUES (1, 1, 10, 2, 0, '', '', '');
-- city: the top bar's crystal, metal, energy and soldier counts
INSERT INTO cfg_icon_open VALUES (1, 1, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (2, 1, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (3, 1, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (4, 1, 1, 0, 0);
INSERT INTO cfg_ship_display VALUES (1, 10, 10, '10101001|0,10301001|1', 14007, 100, 900, 1, 1, 1, 'Basic build', 'Frigate or cruiser', 'FFFFFF', 'A cruiser within {0} builds', '', '', 100);
INSERT INTO cfg_ship_display VALUES (2, 10, 10, '10201001|1', 14007, 200, 1800, 1, 1, 1, 'Advanced build', 'Cruiser', 'FFCC00', 'A cruiser within {0} builds', '', '', 100);
INSERT INTO cfg_item VALUES (14007, 999, 1, 1, 0, '', 0, 1, 0, 0, 1, 'item_14007', '', '', '战舰经验', '');
INSERT INTO cfg_item VALUES (30006, 999, 1, 1, 0, '', 0, 2, 0, 0, 1, 'item_30006', '', '', '蓝图', '');
INSERT INTO cfg_item VALUES (30007, 999, 1, 1, 0, '', 0, 3, 0, 0, 1, 'item_30007', '', '', '高级蓝图', '');
INSERT INTO cfg_ship_trait VALUES (1, 60, 40, 50, 30, 70);
INSERT INTO cfg_equip VALUES (101, 1, 'Cannon', 'A cannon', 1, 10, 0, 0, 0, 0, 0, 0, 0, '', 'equip_101', 'equip_101_2');
INSERT INTO cfg_equip VALUES (201, 2, 'Missile', 'A missile', 1, 0, 0, 10, 0, 0, 0, 0, 0, '', 'equip_201', 'equip_201_2');
INSERT INTO cfg_equip VALUES (301, 3, 'Laser', 'A laser', 1, 0, 10, 0, 0, 0, 0, 0, 0, '', 'equip_301', 'equip_301_2');
INSERT INTO cfg_ship_trait VALUES (901, 60, 50, 50, 40, 70);
INSERT INTO cfg_func_attr VALUES ('ship_team_num_6_need_lv', '30');
INSERT INTO cfg_icon_open VALUES (46, 0, 0, 0, 0);
INSERT INTO cfg_icon_open VALUES (48, 0, 0, 0, 0);
INSERT INTO cfg_battle_ship VALUES (10101001, 'Frigate', 1, 'quzhu_1', 1, 1, 1, 0, 1, 2, 'A frigate', 0, 0, '1,2', '5000|5000|5000|5000|5000|5000|5000', '', 1, 0, 0, '1,1,99,99,99,99,99,99,99', 100, '', 0, 0, '');
INSERT INTO cfg_battle_ship VALUES (10201001, 'Cruiser', 2, 'xunyang_1', 2, 1, 1, 0, 1, 3, 'A cruiser', 0, 0, '1,2', '5000|5000|5000|5000|5000|5000|5000', '', 1, 0, 0, '1,1,99,99,99,99,99,99,99', 200, '', 0, 0, '');
INSERT INTO cfg_captain_skill VALUES (1, 2001, 1, 'Broadside', 'Cannon damage +{0}', '500', '1', 1, '1', '', 'skill1', '');
INSERT INTO cfg_captain_skill VALUES (1, 2002, 1, 'Evasion', 'Dodge +{0}', '300', '2', 1, '1', '', 'skill2', '');
INSERT INTO cfg_lv_captain_train VALUES (1, 100, '', '', '', '');
INSERT INTO cfg_lv_captain_train VALUES (2, 200, '', '', '', '');
INSERT INTO cfg_lv_captain_train VALUES (3, 400, '', '', '', '');
INSERT INTO cfg_item VALUES (1, 0, 1, 0, 0, '', 0, 1, 0, 0, 0, 'item_1', '', '', '合金', '建造和研究所需的基础资源');
INSERT INTO cfg_gift_package VALUES (1001, '资源礼包', '合金箱和合金', 100, 2, 0, 0, '20001|2,1|1000', '资源礼包', '', 1, 1, '', '', 0, 0, 1, 0, 1, 300, 0);
INSERT INTO cfg_gift_package VALUES (1002, '氪晶礼包', '300氪晶', 0, 1, 0, 0, '10|300', '氪晶礼包', '', 11, 1, '', '', 0, 0, 1, 20092, 1, 0, 0);
CREATE TABLE cfg_dialogue (id, title, icon, param, word);
INSERT INTO cfg_mission_chapter VALUES (3, 'Chapter 2', 'Fleet', '', 1, '');
INSERT INTO cfg_mission_chapter VALUES (1, 'Chapter 1', 'Stages', '', 1, '22|3');
-- missions
INSERT INTO cfg_icon_open VALUES (19, 0, 0, 0, 0);
INSERT INTO cfg_mission VALUES (101, 'Build the base', 'Upgrade the command center', '10|50', 1, '', 0, 0, 1, '', '', 0, 0, 0, 0, 1, 1);
INSERT INTO cfg_mission VALUES (102, 'Beat the rebels', 'Win the first stage', '10|20', 1, '2|1|2,22|3', 101, 0, 2, '', '', 0, 0, 1, 0, 1, 1);
INSERT INTO cfg_mission VALUES (201, 'Collect metal', '', '10|5', 0, '', 0, 0, 1, '', '', 0, 0, 0, 0, 3, 0);
INSERT INTO cfg_mission VALUES (202, 'Clear stage 2', '', '10|10', 0, '22|3|2', 0, 0, 2, '', '', 0, 0, 2, 0, 3, 0);
INSERT INTO cfg_rebel_dungeon VALUES (1, 'Rebel scouts', '1,1', '9001|1', '', '10|20', 1, 1, '20001|2|10', 0, 1, '');
INSERT INTO cfg_rebel_dungeon VALUES (2, 'Rebel raiders', '2,2', '9001|1,9002|2', '', '10|30', 1, 1, '', 0, 1, '');
INSERT INTO cfg_dungeon_monst VALUES (9001, 'Rebel frigate', 1, 1, 1, 1, 2, 1, 0, 1, '', '', '');
INSERT INTO cfg_dungeon_monst VALUES (9002, 'Rebel cruiser', 2, 1, 2, 2, 3, 1, 0, 2, '', '', '');
-- missions: the second stage's sweep reward (its detail's rewards once it is won)
INSERT INTO cfg_rebel_schedule VALUES (2, '1|700,10|100', '');
INSERT INTO cfg_item VALUES (30009, 999, 1, 1, 0, '', 0, 4, 0, 0, 1, 'item_30009', '', '', '特殊蓝图', '');
INSERT INTO cfg_captain VALUES (2, 1, 'Adjutant', 'The adjutant', 0, '10|20', '2001,1|5', 0, 31003, 'head_2', 'head_2', 'stand_2', 0, '', 0, 0, '', 0);
INSERT INTO cfg_ship_dock VALUES (1, 0, 2, 1);
INSERT INTO cfg_lv_ship VALUES (2, 1, 100);
INSERT INTO cfg_lv_ship VALUES (3, 1, 300);
INSERT INTO cfg_lv_ship VALUES (4, 1, 600);
INSERT INTO cfg_lv_ship VALUES (5, 1, 1000);
INSERT INTO cfg_lv_ship VALUES (6, 1, 1500);
INSERT INTO cfg_lv_ship VALUES (1, 2, 0);
INSERT INTO cfg_lv_ship VALUES (2, 2, 100);
INSERT INTO cfg_lv_ship VALUES (3, 2, 300);
INSERT INTO cfg_lv_ship VALUES (4, 2, 600);
INSERT INTO cfg_lv_ship VALUES (5, 2, 1000);
INSERT INTO cfg_lv_ship VALUES (6, 2, 1500);
INSERT INTO cfg_lv_ship VALUES (1, 3, 0);
INSERT INTO cfg_lv_ship VALUES (2, 3, 100);
INSERT INTO cfg_lv_ship VALUES (3, 3, 300);
INSERT INTO cfg_lv_ship VALUES (4, 3, 600);
INSERT INTO cfg_lv_ship VALUES (5, 3, 1000);
INSERT INTO cfg_lv_ship VALUES (6, 3, 1500);
INSERT INTO cfg_captain VALUES (1001, 1, 'Reed', 'A cruiser captain', 10, '10|20', '2001,1|5', 0, 50011, 'head1', 'head1', 'stand1', 0, '', 0, 0, '', 0);
INSERT INTO cfg_captain VALUES (1002, 2, 'Vega', 'A frigate captain', 10, '10|20', '2002,3|6', 0, 50021, 'head2', 'head2', 'stand2', 0, '', 0, 0, '', 0);
INSERT INTO cfg_team_chip VALUES (301, 1, 0, '', '', '', '', '', '', '', 2, 15, '', 0, 0, 1, 0, 'Alpha-Core', 0);
INSERT INTO cfg_team_chip VALUES (302, 1, 0, '', '', '', '', '', '', '', 3, 15, '', 0, 0, 2, 0, 'Beta-Core', 0);
INSERT INTO cfg_team_chip_attribute VALUES (1, 1, 1, 2, 'Cannon', 'Cannon +{0}', '100', 0);
INSERT INTO cfg_item VALUES (2, 0, 1, 0, 0, '', 0, 1, 0, 0, 0, 'item_2', '', '', '水晶', '');
INSERT INTO cfg_item VALUES (70072, 0, 1, 0, 0, '', 0, 3, 0, 0, 0, 'item_70072', '', '', '礼包点数', '购买礼包获得的点数');
INSERT INTO cfg_item VALUES (13008, 1, 5, 1, 0, '', 0, 3, 0, 0, 0, '', '', '', 'Silver crown', 'A silver head frame.');
INSERT INTO cfg_item VALUES (13007, 1, 5, 1, 0, '', 0, 4, 0, 0, 0, '', '', '', 'Golden crown', 'A golden head frame.');
-- league
INSERT INTO cfg_lv_state VALUES (2, 0, 2000, 0, 0, 30, '', 0, '');
-- league: a new league's level (a created league starts at 1)
INSERT INTO cfg_lv_state VALUES (1, 0, 1000, 0, 0, 20, '', 0, '');
INSERT INTO cfg_icon_open VALUES (9, 2, 1, 0, 0);
INSERT INTO cfg_icon_open VALUES (18, 4, 1, 0, 0);
INSERT INTO cfg_battle_ship VALUES (10100101, 'Cruiser', 1, 'ship_1', 1, 1, 901, 0, 1, 1, '', 0, 0, '1,2,3,4,5,6,7,8,1', '100|100|100|100|100|100|500', '', 1, 0, 0, '99,99,99,99,99,99,99,99,99', 120, '', 0, 0, '');
INSERT INTO cfg_battle_ship VALUES (10100301, 'Destroyer', 3, 'ship_3', 1, 3, 901, 0, 1, 1, '', 0, 0, '1,2,3,4,5,6,7,8,1', '100|100|100|100|100|100|500', '', 1, 0, 0, '99,99,99,99,99,99,99,99,99', 40, '', 0, 0, '');
INSERT INTO cfg_func_attr VALUES ('captain_training_sync_max', '3');
INSERT INTO cfg_func_attr VALUES ('captain_training_break_max', '3');
INSERT INTO cfg_func_attr VALUES ('captain_training_cost', '100');
INSERT INTO cfg_captain VALUES (1003, 3, 'Orion', 'A destroyer captain', 10, '10|20', '2001,1|5', 1, 50031, 'head3', 'head3', 'stand3', 0, '', 0, 0, '', 0);
INSERT INTO cfg_captain VALUES (1004, 1, 'Lyra', 'A veteran captain', 10, '10|20', '2002,1|5', 10, 50041, 'head4', 'head4', 'stand4', 0, '', 0, 0, '', 0);
INSERT INTO cfg_captain_sect VALUES (2, 'Sect 2', '', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '', 'sect2');
INSERT INTO cfg_captain_sect VALUES (3, 'Sect 3', '', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '', 'sect3');
INSERT INTO cfg_captain_sect VALUES (4, 'Sect 4', '', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '', 'sect4');
INSERT INTO cfg_captain_sect VALUES (5, 'Sect 5', '', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '', 'sect5');
INSERT INTO cfg_captain_sect VALUES (6, 'Sect 6', '', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '', 'sect6');
INSERT INTO cfg_captain_sect VALUES (7, 'Sect 7', '', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '', 'sect7');
INSERT INTO cfg_autonomous_fleet_intellect VALUES ('Strike drones', 'combat1', 1, 'Hornet', 'Mk.I', 1, 0, 0, 0);
INSERT INTO cfg_autonomous_fleet_intellect VALUES ('Shield drones', 'combat2', 2, 'Aegis', 'Mk.I', 1, 0, 0, 0);
INSERT INTO cfg_autonomous_fleet_intellect_lv VALUES ('Damage +5%', 100, 1, 1, 'Damage +8%', '', '');
INSERT INTO cfg_autonomous_fleet_intellect_lv VALUES ('Shield +5%', 100, 2, 1, 'Shield +8%', '', '');
-- city: general speed-up items (1 minute, 1 hour) and their gold prices (the speed-up dialog prices the time left by them)
INSERT INTO cfg_item VALUES (13100, 999, 300, 1, 1, '', 60, 2, 0, 0, 1, 'item_13100', '', '', '1分钟加速', '减少1分钟建造或生产时间');
INSERT INTO cfg_item VALUES (13112, 999, 300, 2, 1, '', 3600, 3, 0, 0, 1, 'item_13112', '', '', '1小时加速', '减少1小时建造或生产时间');
INSERT INTO cfg_item_price VALUES (13100, 1);
INSERT INTO cfg_item_price VALUES (13112, 60);
-- city: the resource fields' output per hour (levels 1, 2)
INSERT INTO cfg_lv_res VALUES (1, 1, 500);
INSERT INTO cfg_lv_res VALUES (1, 2, 800);
INSERT INTO cfg_lv_res VALUES (2, 1, 400);
INSERT INTO cfg_lv_res VALUES (2, 2, 700);
INSERT INTO cfg_lv_res VALUES (3, 1, 200);
INSERT INTO cfg_lv_res VALUES (3, 2, 300);
-- city: the free metal field 102 opens from commander level 1
INSERT INTO cfg_building_unlock VALUES (102, '', '', '1|1', '');
INSERT INTO cfg_vip_shop VALUES (101, 20001, 3, '', 1, '合金箱', '使用后获得1000合金', 1, 0, 100, 10, '', '0|0|0', 0, 0);
INSERT INTO cfg_vip_shop VALUES (102, 70001, 3, '', 2, '资源宝箱', '使用后获得合金和水晶', 1, 0, 1000, 10, '', '0|0|0', 0, 0);
INSERT INTO cfg_captain_sect VALUES (8, 'Sect 8', '', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '1,1003,0', '', 'sect8');
INSERT INTO cfg_dialogue VALUES (1, 'Adjutant', 2, '', 'Commander, rebels were seen near the base.');
INSERT INTO cfg_dialogue VALUES (2, '', 2, '', 'Open the star map and drive them off.');
INSERT INTO cfg_item VALUES (10, 0, 0, 10, 0, '', 0, 4, 0, 0, 0, 'item_10', '', '', '氪晶', '');
-- world
INSERT INTO cfg_act_2108_reward VALUES (1, 1, '', '');
INSERT INTO cfg_npc_castle_name VALUES (150, 150, 6, 1, 'Castle', 'Area 6', '');
-- league: the state rank rewards (three count steps each of city battle, state battle and build)
INSERT INTO cfg_state_reward VALUES (101, 1, 1000, '1|100');
INSERT INTO cfg_state_reward VALUES (102, 1, 2000, '1|200');
INSERT INTO cfg_state_reward VALUES (103, 1, 3000, '1|300');
INSERT INTO cfg_state_reward VALUES (201, 2, 1000, '1|100');
INSERT INTO cfg_state_reward VALUES (202, 2, 2000, '1|200');
INSERT INTO cfg_state_reward VALUES (203, 2, 3000, '1|300');
INSERT INTO cfg_state_reward VALUES (301, 3, 1000, '1|100');
INSERT INTO cfg_state_reward VALUES (302, 3, 2000, '1|200');
INSERT INTO cfg_state_reward VALUES (303, 3, 3000, '1|300');
INSERT INTO cfg_nation_prospers_lv VALUES (1, 500);
INSERT INTO cfg_nation_prospers_lv_mission VALUES (1, '占领星球', '', 1, 2, 9001);
INSERT INTO cfg_nation_prospers_privilege VALUES ('联盟成员采集速度+5%', '5', 1, 1, 1);
INSERT INTO cfg_nation_prospers_build VALUES (1, '3|100', '42|10', '42|20', 50, 100);
INSERT INTO cfg_item VALUES (50018, 0, 0, 50018, 0, '', 0, 3, 0, 0, 0, 'item_50018', '', '', '繁荣度', '');
INSERT INTO cfg_nation_prospers_build VALUES (2, '3|200', '42|10', '42|20', 50, 100);
-- activities: 2115's draw (its ticket 72009 and its pool)
INSERT INTO cfg_act VALUES (2115, 25, '金蛋乱斗', '砸开金蛋获得奖励', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_item VALUES (72009, 999, 1, 9, 0, '', 0, 3, 0, 0, 1, 'item_72009', '', '', '金蛋锤', '用于砸开金蛋');
INSERT INTO cfg_act_2115_pool VALUES (1, '20001|2', 0);
INSERT INTO cfg_act_2115_pool VALUES (2, '70001|1', 0);
INSERT INTO cfg_act_2115_pool VALUES (3, '17001|5', 1);
-- activities: 2113's gift shelves
INSERT INTO cfg_act VALUES (2113, 24, '双11礼包', '自选礼包组合', 0, '', 0, '', 1, '', 0);
-- activities: a ranking (2021, building)
INSERT INTO cfg_act VALUES (2021, 15, '建设排行', '活动期间建设次数越多排名越高', 0, '', 0, '', 0, '', 0);
-- activities: 2118's firecrackers (the three materials, the firecracker, the super rewards' points)
INSERT INTO cfg_act VALUES (2118, 22, '新春爆竹', '合成爆竹并燃放获得奖励', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_item VALUES (80101, 999, 1, 101, 0, '', 0, 2, 0, 0, 1, 'item_80101', '', '', '红纸', '合成爆竹的材料');
INSERT INTO cfg_item VALUES (80102, 999, 1, 102, 0, '', 0, 2, 0, 0, 1, 'item_80102', '', '', '火药', '合成爆竹的材料');
INSERT INTO cfg_item VALUES (80103, 999, 1, 103, 0, '', 0, 2, 0, 0, 1, 'item_80103', '', '', '引线', '合成爆竹的材料');
INSERT INTO cfg_item VALUES (80104, 999, 1, 104, 0, '', 0, 3, 0, 0, 1, 'item_80104', '', '', '爆竹', '燃放获得奖励和烟花积分');
INSERT INTO cfg_act_2118_super_reward VALUES (1, 100, '20001|5', 1);
INSERT INTO cfg_act_2118_super_reward VALUES (2, 300, '20001|10', 1);
-- activities: 2110's boss hunt (two boss levels of one world monster)
INSERT INTO cfg_act VALUES (2110, 21, '棱镜猎杀', '追踪游荡的Boss并讨伐', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_monst VALUES (9001, 'Prism Dreadnought', 1, 0, 4, 5, 0, 0, 0, '', '');
INSERT INTO cfg_act_2110_boss VALUES (1, 5, 3600, '', '9001', 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO cfg_act_2110_boss VALUES (2, 6, 3600, '', '9001', 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO cfg_battle_ship VALUES (10301001, 'Destroyer', 3, 'quzhu_2', 2, 1, 1, 0, 1, 2, 'A destroyer', 0, 0, '1,2', '5000|5000|5000|5000|5000|5000|5000', '', 1, 0, 0, '1,1', 150, '20', 0, 0, '');
-- items and shops: the base shields (8 and 24 hours) and their gold prices (the command center's shield button offers them)
INSERT INTO cfg_item VALUES (11007, 999, 1, 4, 1, '', 0, 2, 0, 0, 1, 'item_11007', '', '', '8小时护盾', '基地获得8小时保护');
INSERT INTO cfg_item VALUES (11008, 999, 1, 5, 1, '', 0, 3, 0, 0, 1, 'item_11008', '', '', '24小时护盾', '基地获得24小时保护');
INSERT INTO cfg_item_price VALUES (11007, 200);
INSERT INTO cfg_item_price VALUES (11008, 600);
-- items and shops: the help points that pay in the mall's state shop
INSERT INTO cfg_item VALUES (42, 0, 0, 42, 0, '', 0, 3, 0, 0, 0, 'item_42', '', '', '帮助积分', '帮助盟友获得的积分');
-- gifts, recharge and VIP: the first charge (activity 2001, opened from the odyssey plan) and the odyssey's pro unlock priced as the 30 tier
INSERT INTO cfg_act VALUES (2001, 50, '首充', '首次充值任意金额即可领取', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_odyssey_package VALUES (10000, '奥德赛高级奖励', '解锁奥德赛计划的高级奖励', 20092);
INSERT INTO cfg_battle_ship VALUES (50105000, 'Carrier', 3, 'ship_3', 5, 1, 1, 0, 1, 2, 'A carrier', 0, 0, '1,2', '5000|5000|5000|5000|5000|5000|5000', '', 1, 0, 0, '1,1', 300, '70', 0, 0, '');
INSERT INTO cfg_mission VALUES (103, 'Grow the fleet', '', '10|30', 1, '2|1|2,18|31,17|3', 102, 0, 1, '', '', 0, 0, 0, 0, 1, 3);
-- missions: mileposts (the mission dialog's fourth tab, icon 33): two nodes, each with its two tasks
INSERT INTO cfg_icon_open VALUES (33, 0, 0, 0, 0);
INSERT INTO cfg_milestone_desc VALUES (1, 1, 'First steps', '', '10|100', '', '1,1');
INSERT INTO cfg_milestone_desc VALUES (2, 1, 'Fleet builder', '', '10|200', '', '2,2');
INSERT INTO cfg_milestone VALUES (1, 1, 1, 0, 0, 'Reach level 2', 0);
INSERT INTO cfg_milestone VALUES (2, 1, 1, 0, 0, 'Win 3 stages', 3);
INSERT INTO cfg_milestone VALUES (3, 2, 1, 0, 0, 'Build a dock', 0);
INSERT INTO cfg_milestone VALUES (4, 2, 1, 0, 0, 'Train 100 soldiers', 100);
-- missions: a world mission (shown on the world map's menu)
INSERT INTO cfg_mission VALUES (20010, 'Hunt pirates', '', '10|15', 0, '', 0, 0, 1, '', '', 0, 2, 3, 0, 3, 0);
INSERT INTO cfg_world_mission_detail VALUES (20010, 'Pirates gather near your base', 'Defeat pirate fleets', 'Pirate fleets defeated');
-- research: tech clone of the missile ship 10100201 (one whose ship condition holds, one still locked)
INSERT INTO cfg_ship_tech_clone VALUES ('10100201_1', 1, 10100201, '导弹克隆', '200,2,2,1', '拥有1艘2品质导弹船', 0, 0, 0, 100, 0, 0, 0, 0, 0);
INSERT INTO cfg_ship_tech_clone VALUES ('10100201_2', 2, 10100201, '护盾克隆', '200,1,3,2', '拥有2艘3品质炮船', 0, 0, 0, 0, 0, 50, 0, 0, 0);
-- base: radars (two in the bag; the first one's main skill only suits cruisers, type 3)
INSERT INTO cfg_radar VALUES (62001, '侦察雷达', '1', '1001', 2, 1, 1, 1, 5, '50002|10', 0, 62210, 63200, 1, '基础雷达');
INSERT INTO cfg_radar VALUES (62002, '护盾雷达', '2', '', 1, 0, 0, 0, 5, '50002|5', 0, 62220, 63200, 1, '基础雷达');
INSERT INTO cfg_radar_attribute VALUES (1, '火力', 1, 5, '', '', '', 0, '火力+{0}', '', '', 0, 0, 0, '火力', '', '20');
INSERT INTO cfg_radar_attribute VALUES (2, '护盾', 1, 5, '', '', '', 0, '护盾+{0}', '', '', 0, 0, 0, '护盾', '', '30');
INSERT INTO cfg_radar_attribute VALUES (1001, '锁定', 1, 5, '', '', '', 0, '命中+{0}%', '命中提高{0}%', '命中提高{0}%', 3, 0, 1, '', '2|3', '5|8|10');
INSERT INTO cfg_radar_upgrade VALUES (1, 10, 0.1, 0, 5);
INSERT INTO cfg_radar_upgrade VALUES (2, 20, 0.2, 0, 15);
INSERT INTO cfg_item VALUES (50002, 0, 0, 50002, 0, '', 0, 3, 0, 0, 0, 'item_50002', '', '', '天线', '强化雷达的材料');
-- base: VIP levels 3-8 (the robot factory asks for the VIP 5 and 8 gifts)
INSERT INTO cfg_lv_shop VALUES (3, 1000, 3, 600, 0, 1, 0, 0, 0, 0, '建造时间减少10分钟', 0);
INSERT INTO cfg_lv_shop VALUES (4, 2000, 4, 900, 0, 1, 0, 0, 0, 0, '建造时间减少15分钟', 0);
INSERT INTO cfg_lv_shop VALUES (6, 10000, 6, 1500, 0, 1, 0, 0, 0, 0, '建造时间减少25分钟', 0);
INSERT INTO cfg_lv_shop VALUES (7, 20000, 7, 1800, 0, 1, 0, 0, 0, 0, '建造时间减少30分钟', 0);
INSERT INTO cfg_lv_shop VALUES (8, 50000, 8, 2400, 0, 1, 0, 0, 0, 0, '建造时间减少40分钟', 0);
-- base: a robot costs 30 energy in the main base
INSERT INTO cfg_soldier VALUES (0, 0, 30);
-- galaxy: two NPC forts of area 6 (a row's place is pos + the area's block: 30,40 in area 6 is 130,140)
INSERT INTO cfg_npc_castle_name VALUES (30, 40, 6, 1, 'Vega Fort', 'Area 6', '');
INSERT INTO cfg_npc_castle_name VALUES (60, 70, 6, 2, 'Lyra Gate', 'Area 6', '');
-- world: the compass's kinds (pirates, alloy mines) and their levels in the player's ring (circle 2)
INSERT INTO cfg_world_compass VALUES (1, '海盗', '201', 'compass_1');
INSERT INTO cfg_world_compass VALUES (2, '合金矿', '101', 'compass_2');
INSERT INTO cfg_world_compass_land_lv VALUES (2, 201, 1, 5, '海盗');
INSERT INTO cfg_world_compass_land_lv VALUES (2, 101, 1, 3, '合金矿');
INSERT INTO cfg_chief_rights VALUES (10, 0, 3, 0, 0, 0, '任命官职');
-- league: the star meeting's agenda (one department, its start node and the next, its support skill)
INSERT INTO cfg_department VALUES (1, '舰队后勤', 'dpt_1', 2, 0, 101, '后勤议程', 0);
INSERT INTO cfg_department_node VALUES (1, 1, 1, 0, 1, '42|10', '', 0, 'node_1', '舰船生命+1%');
INSERT INTO cfg_department_node VALUES (2, 1, 1, 1, 1, '42|20', '', 0, 'node_2', '舰船攻击+1%');
INSERT INTO cfg_support_skill VALUES (101, 1, '火力支援', '', 'skill_101', '');
INSERT INTO cfg_item VALUES (70079, 999, 0, 70079, 0, '', 0, 3, 0, 0, 1, 'item_70079', '', '', '议程通行证', '用于开启议程节点');
-- activities: 2117's dead star (the corrupted fleets' targets)
INSERT INTO cfg_act VALUES (2117, 23, '腐蚀之星', '腐蚀舰队将进攻指挥官基地', 0, '', 0, '活动即将开启', 0, '', 0);
-- fleets: chip levels (qualities 2, 3), a quality-5 chip and its reform pair, what breaking a chip gives and what reforming costs
INSERT INTO cfg_team_chip_lv VALUES (0, 10, 1, 2);
INSERT INTO cfg_team_chip_lv VALUES (100, 20, 2, 2);
INSERT INTO cfg_team_chip_lv VALUES (200, 30, 3, 2);
INSERT INTO cfg_team_chip_lv VALUES (0, 100, 1, 3);
INSERT INTO cfg_team_chip_lv VALUES (100, 150, 2, 3);
INSERT INTO cfg_team_chip VALUES (501, 2, 0, '1', '', '', '', '', '', '', 5, 15, '', 0, 0, 3, 0, 'Gamma-Core', 1);
INSERT INTO cfg_team_chip VALUES (502, 2, 0, '2', '', '', '', '', '', '', 5, 15, '', 0, 0, 4, 0, 'Gamma-Core R', 2);
INSERT INTO cfg_team_chip_attribute VALUES (2, 1, 1, 5, 'Shield', 'Shield +{0}', '200', 0);
INSERT INTO cfg_team_chip_material_exchange VALUES (3, '70073|10');
INSERT INTO cfg_team_chip_reform_cost VALUES (70074, 5);
INSERT INTO cfg_item VALUES (70073, 999, 1, 1, 0, '', 0, 3, 0, 0, 1, 'item_70073', 'item_70073', '', 'Chip crystal', 'Got by breaking chips.');
INSERT INTO cfg_item VALUES (70074, 999, 1, 1, 0, '', 0, 4, 0, 0, 0, 'item_70074', 'item_70074', '', 'Reform crystal', 'Reforms a chip.');
-- fleets: strategic arms (two weapons, levels 1 to 3 at star 0; heavy hydrogen, item 4, pays a level: 100 for Lv.2, 1000 for Lv.3)
INSERT INTO cfg_strategy_weapon VALUES (1, 1, 0, 'Ion lance', '', '1|50', 'weapon1', '4|10');
INSERT INTO cfg_strategy_weapon VALUES (2, 2, 0, 'Flak grid', '', '2|40', 'weapon2', '4|10');
INSERT INTO cfg_lv_strategy_weapon VALUES (1, 1, '4|100', '1|5', 10, 0);
INSERT INTO cfg_lv_strategy_weapon VALUES (1, 2, '4|1000', '1|10', 20, 0);
INSERT INTO cfg_lv_strategy_weapon VALUES (1, 3, '4|2000', '1|15', 30, 0);
INSERT INTO cfg_lv_strategy_weapon VALUES (2, 1, '4|1000', '2|5', 10, 0);
INSERT INTO cfg_lv_strategy_weapon VALUES (2, 2, '4|2000', '2|10', 20, 0);
INSERT INTO cfg_item VALUES (4, 0, 0, 4, 0, '', 0, 3, 0, 0, 0, 'item_4', '', '', '重氢', '');
-- captains: training levels 4 and 5 (Reed's Broadside grows at 5), the training's story, Broadside at Lv.2
INSERT INTO cfg_lv_captain_train VALUES (4, 800, '', '', '', '');
INSERT INTO cfg_lv_captain_train VALUES (5, 1600, '', '', '', '');
INSERT INTO cfg_captain_story VALUES (1, 1, 1, 0);
INSERT INTO cfg_captain_skill VALUES (2, 2001, 1, 'Broadside', 'Cannon damage +{0}', '800', '1', 1, '1', '', 'skill1', '');
-- captains: two groups (Reed and Vega; Orion and Lyra), each with a full-member bonus at 1 and 2 captains
INSERT INTO cfg_captain_group VALUES (1, 'Vanguard', '', '1001,1002', '1|101');
INSERT INTO cfg_captain_group VALUES (2, 'Far stars', '', '1003,1004', '1|102');
INSERT INTO cfg_captain_group_skill VALUES (101, 1, 1, '1', 100, 1, 0, 'Cannon damage +{0}%');
INSERT INTO cfg_captain_group_skill VALUES (101, 2, 1, '1', 200, 1, 0, 'Cannon damage +{0}%');
INSERT INTO cfg_captain_group_skill VALUES (102, 1, 1, '2', 100, 1, 0, 'Dodge +{0}%');
INSERT INTO cfg_captain_group_skill VALUES (102, 2, 1, '2', 200, 1, 0, 'Dodge +{0}%');
-- items and shops: the entrust shop's vouchers and a ship's overflowing parts (the ship factory's entrust shop), the entrust's prices
INSERT INTO cfg_item VALUES (70062, 0, 1, 62, 0, '', 0, 3, 0, 0, 0, 'item_70062', '', '', '委托券', '在委托商店兑换道具');
INSERT INTO cfg_item VALUES (70063, 0, 1, 63, 0, '', 0, 4, 0, 0, 0, 'item_70063', '', '', '高级委托券', '在委托商店兑换稀有道具');
INSERT INTO cfg_item VALUES (70032, 999, 1, 32, 0, '', 0, 3, 0, 0, 0, 'item_70032', '', '', '战舰零件', '溢出的零件可兑换委托券');
INSERT INTO cfg_func_attr VALUES ('entrust_treasure_gold_one', '100');
INSERT INTO cfg_func_attr VALUES ('entrust_treasure_gold_five', '450');
INSERT INTO cfg_func_attr VALUES ('entrust_discount', '8');
-- items and shops: the mall's war shop (open in the stand-in's reply): two goods paid with war points 60003, the second from shop level 2
INSERT INTO cfg_item VALUES (60003, 0, 1, 63, 0, '', 0, 3, 0, 0, 0, 'item_60003', '', '', '战争积分', '在战争商店兑换道具');
INSERT INTO cfg_battle_coin_shop VALUES (1, '20001|1', 0, '', '60003|30', 0, 1, '', '', '', 1);
INSERT INTO cfg_battle_coin_shop VALUES (2, '70001|1', 3, '', '60003|50', 0, 2, '', '', '', 1);
-- base: the workshop's first tier (blue blueprints make green material) and a blue blueprint
INSERT INTO cfg_work_shop VALUES (3, '2|1000,1|2000', 600, 1, 2, '', 0, 1, 1, 0);
INSERT INTO cfg_item VALUES (2001, 999, 0, 2001, 0, '', 0, 2, 0, 0, 0, 'item_2001', '', '', '蓝色图纸', '生产绿色材料');
-- base: the barracks' first added recruiting time (10 minutes for 3000 metal)
INSERT INTO cfg_lv_barr_upgrade VALUES (1, 1, 600, '1|3000', 1);
-- base: the star sea wonders' remains shop (level 1 of 2, one free and one paid offer) and its directed draw
INSERT INTO cfg_remain_display VALUES (1, 1, 1, 0, 3, '1|1', '', '遗迹商店');
INSERT INTO cfg_remain_display VALUES (101, 2, 0, 0, 3, '1', '', '定向探索');
INSERT INTO cfg_remain_pool VALUES (1, 100);
INSERT INTO cfg_remain_pool VALUES (2, 300);
INSERT INTO cfg_remain_tactic_shop VALUES (1, 1, '70001|1', '14017|10', 0, 0, 0, 1, 10, 0, 0, 0, 0);
INSERT INTO cfg_remain_tactic_shop VALUES (2, 1, '20001|1', '14017|10', 0, 0, 0, 1, 10, 10000, 10000, 10000, 10000);
INSERT INTO cfg_func_attr VALUES ('remain_shop_refresh_cost', '10,20');
INSERT INTO cfg_func_attr VALUES ('remain_shop_process_limit', '100');
-- ships: equipment
INSERT INTO cfg_manufactory VALUES (101, 1, 1, 1, 1, 60, '17001|1', 100, '17001|1|1', '');
INSERT INTO cfg_manufactory VALUES (201, 1, 2, 1, 1, 60, '17001|1', 100, '17001|1|1', '');
INSERT INTO cfg_equip VALUES (202, 2, 'Missile II', 'A better missile', 2, 0, 0, 20, 0, 0, 0, 0, 0, '', 'equip_201', 'equip_201_2');
INSERT INTO cfg_manufactory VALUES (202, 2, 2, 1, 1, 120, '17001|2', 200, '17001|1|1', '');
INSERT INTO cfg_equip VALUES (203, 2, 'Missile III', 'A heavy missile', 3, 0, 0, 40, 0, 0, 0, 0, 0, '', 'equip_201', 'equip_201_2');
INSERT INTO cfg_manufactory VALUES (203, 3, 2, 1, 1, 180, '17001|4', 400, '17001|2|2', '');
-- activities 2001-2089
INSERT INTO cfg_act VALUES (2084, 12, '溢出加成', '活动期间溢出加成效果提升', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_item VALUES (13036, 1, 0, 13036, 0, '', 0, 3, 0, 0, 0, 'item_13036', '', '', '资源溢出加成', '基地资源存储上限提升{0}%');
-- fleets: combat systems' Lv.2 and the time crystal that raises them (item 70092)
INSERT INTO cfg_autonomous_fleet_intellect_lv VALUES ('Damage +8%', 200, 1, 2, 'Damage +11%', '', '');
INSERT INTO cfg_autonomous_fleet_intellect_lv VALUES ('Shield +8%', 200, 2, 2, 'Shield +11%', '', '');
INSERT INTO cfg_item VALUES (70092, 999, 1, 1, 0, '', 0, 3, 0, 0, 0, 'item_70092', '', '', '时间水晶', 'Raises combat systems.');
-- season: 2109's key search (the free pool, the player's own pool and the state's pool)
INSERT INTO cfg_act VALUES (2109, 1, '恩尼格玛', '搜寻太空密钥', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act_2109_key_pool VALUES (1, '', '', 50, 1);
INSERT INTO cfg_act_2109_key_pool VALUES (2, '', '2|100000,3|100000', 10, 2);
INSERT INTO cfg_act_2109_key_pool VALUES (3, '', '2|200000,3|200000', 20, 3);
INSERT INTO cfg_2109_end_reward VALUES (1, 1, 5, '20001|3');
INSERT INTO cfg_2109_end_reward VALUES (1, 1, 10, '20001|6');
-- galaxy and other scenes: the black hole treasure's winner reward (its reward icon previews it)
INSERT INTO cfg_func_attr VALUES ('hdmb_win_reward', '70001|1,20001|2');
-- league: the second server's commander is level 45 (the country's level-30 buttons)
INSERT INTO cfg_lv_role VALUES (45, 4500, 0, 0, '', '', 1, 24);
-- ships: the commander's level 20 (a level-20 player's replies in the ship upgrade test)
INSERT INTO cfg_lv_role VALUES (20, 2000, 0, 0, '', '', 1, 24);
-- ships: the Frigate's first two reform stages (an hour each)
INSERT INTO cfg_ship_stage VALUES (10100201, 1, 10, 10, 20, 0, 0, 0, 0, 3600, 2);
INSERT INTO cfg_ship_stage VALUES (10100201, 2, 20, 20, 40, 0, 0, 0, 0, 7200, 2);
-- base facilities: the barracks' bought queues (the second too dear)
INSERT INTO cfg_lv_gold_barr VALUES (0, 0, 1, 50, 100);
INSERT INTO cfg_lv_gold_barr VALUES (0, 0, 2, 50, 99999);
-- captain equipment
INSERT INTO cfg_tech VALUES (32001, 32000, '紫色军备', '6|30', 0, 1, 3600, '', 1, '', 0, '', 0);
INSERT INTO cfg_commander_equip VALUES (1111, 1, 1, 1, 1, '3|10', '10', '激光伤害', '总督帽', '33001|5', 'cequip_1111', 60, 0);
INSERT INTO cfg_commander_equip VALUES (1211, 1, 1, 1, 2, '3|20', '20', '激光伤害', '总督帽', '33001|20', 'cequip_1111', 60, 0);
INSERT INTO cfg_commander_equip VALUES (1311, 1, 1, 1, 3, '3|30', '30', '激光伤害', '总督帽', '33001|30', 'cequip_1111', 60, 0);
INSERT INTO cfg_commander_equip VALUES (1411, 1, 1, 1, 4, '3|40', '40', '激光伤害', '总督帽', '33001|40', 'cequip_1111', 60, 0);
INSERT INTO cfg_commander_equip VALUES (1511, 1, 1, 1, 5, '3|50', '50', '激光伤害', '总督帽', '33001|50', 'cequip_1111', 60, 0);
INSERT INTO cfg_item VALUES (33001, 999, 0, 1, 0, '', 0, 1, 0, 0, 0, 'item_33001', '', '', '军备材料', '');
INSERT INTO cfg_lv_state VALUES (3, 0, 5000, 20000, 10000, 40, '', 0, '');
INSERT INTO cfg_nation_tactical VALUES (1, '集结号令', 1, 1, 1, 600, '64|10', '3|100', '', '', '', '', 'tactic_1', 0, 0);
-- state missions
INSERT INTO cfg_state_mission VALUES (1, 1, 0, '采集资源3次', 0, '', 10, '1|500,2|300', '', 3, '', 1, '', 0);
INSERT INTO cfg_state_mission VALUES (2, 1, 0, '帮助盟友2次', 0, '', 10, '1|400', '', 2, '', 1, '', 0);
INSERT INTO cfg_state_mission_daily_exp VALUES (1, 50, 1, 1, '1|1000', '');
INSERT INTO cfg_state_mission_daily_exp VALUES (2, 100, 1, 1, '2|1000', '');
-- tactics study
INSERT INTO cfg_item VALUES (64, 0, 0, 64, 0, '', 0, 3, 0, 0, 0, 'item_64', '', '', '战术值', '研究联盟战术所需');
-- activities: 2110's shop (its currency 70039, one limited offer and one too dear)
INSERT INTO cfg_item VALUES (70039, 999, 1, 39, 0, '', 0, 3, 0, 0, 1, 'item_70039', '', '', '逸散能量', '在棱镜商店兑换道具');
INSERT INTO cfg_act_2110_shop VALUES (1, '20001|2', '70039|20', 1);
INSERT INTO cfg_act_2110_shop VALUES (2, '70001|1', '70039|50', 0);
-- activities: 2108's missions (a score mission done, one still running), its shown flagship, state boxes and module slots
INSERT INTO cfg_act VALUES (2108, 2, '环形废墟', '讨伐海盗领主获得积分', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act_2108_task VALUES (1, '击败海盗', 1, 1, 1, '', 1, '20001|1');
INSERT INTO cfg_act_2108_task VALUES (2, '击败精英海盗', 1, 2, 1, '', 5, '70001|1');
INSERT INTO cfg_dungeon_monst VALUES (170850, 'Ruins flagship', 3, 'new_boss_013', 5, 1, 2, 1, 0, 1, '', '', '');
INSERT INTO cfg_act_2108_box_reward VALUES (1, 1, 1, 0, 100, '20001|1', '', 0, 0, 0);
INSERT INTO cfg_act_2108_box_reward VALUES (2, 1, 2, 100, 300, '70001|1', '', 0, 0, 0);
INSERT INTO cfg_act_2108_equip VALUES (1, '引擎组件', '', 'act2108_equip_1', '航速提升', 1, 1, 0, '');
INSERT INTO cfg_act_2108_equip VALUES (2, '护盾组件', '', 'act2108_equip_2', '护盾提升', 1, 1, 0, '');
INSERT INTO cfg_act_2108_equip VALUES (3, '武器组件', '', 'act2108_equip_3', '火力提升', 1, 1, 0, '');
INSERT INTO cfg_battle_ship VALUES (10100201, 'Frigate', 2, 'ship_2', 2, 2, 901, 100201, 1, 1, '', 0, 0, '1,2,3,4,5,6,7,8,1', '100|100|100|100|100|100|500', '5|10|20|40|80', 1, 0, 0, '1,1,99,99,99,99,99,99,99', 90, '', 0, 0, '');
-- ships: the Frigate's parts and the universal parts of quality 2 (the reform's parts, changed from the universal ones)
INSERT INTO cfg_item VALUES (100201, 999, 1, 32, 0, '', 0, 2, 0, 0, 0, 'item_70032', '', '', 'Frigate零件', '用于改造Frigate');
INSERT INTO cfg_item VALUES (100300, 999, 1, 32, 0, '', 0, 2, 0, 0, 0, 'item_70032', '', '', '通用零件', '可转换为同品质的战舰零件');
-- captain equipment: a piece of another slot that the player owns (to put on and reform), and where the material is got
INSERT INTO cfg_commander_equip VALUES (1121, 2, 1, 1, 1, '3|10', '10', '激光伤害', '总督靴', '33001|5', 'cequip_1121', 60, 0);
INSERT INTO cfg_commander_equip VALUES (1321, 2, 1, 1, 3, '3|30', '30', '激光伤害', '总督靴', '33001|30', 'cequip_1121', 60, 0);
INSERT INTO cfg_commander_equip VALUES (1421, 2, 1, 1, 4, '3|40', '40', '激光伤害', '总督靴', '33001|40', 'cequip_1121', 60, 0);
INSERT INTO cfg_commander_equip VALUES (1521, 2, 1, 1, 5, '3|50', '50', '激光伤害', '总督靴', '33001|50', 'cequip_1121', 60, 0);
INSERT INTO cfg_item_get VALUES (33001, '4|33001,2|70001', '');
-- items and shops: the commercial building queue's cards (1 and 7 days) and their gold prices
INSERT INTO cfg_item VALUES (15001, 999, 1, 6, 1, '', 0, 2, 0, 0, 1, 'item_15001', '', '', '1天商用建造队', '获得1天商用建造队列');
INSERT INTO cfg_item VALUES (15002, 999, 1, 7, 1, '', 0, 3, 0, 0, 1, 'item_15002', '', '', '7天商用建造队', '获得7天商用建造队列');
INSERT INTO cfg_item_price VALUES (15001, 150);
INSERT INTO cfg_item_price VALUES (15002, 900);
-- settings: the chat titles (the name plate's list: one owned, one not)
INSERT INTO cfg_item_chat_title VALUES (1, 0, 'Won in the first season', 'Star captain', 'title_1', '', '');
INSERT INTO cfg_item_chat_title VALUES (2, 0, 'Top of the galaxy rank', 'Galaxy lord', 'title_2', '', '');
-- ships: coating (the free one to exchange, and one owned, in use)
INSERT INTO cfg_coating VALUES (100, '钢铁堡垒', 'coating_100', 'base_100', 0, 1, 0, 0, '1|0', '坚固的基地涂装', '0', '金属产量+');
INSERT INTO cfg_coating VALUES (102, '星辰基地', 'coating_102', 'base_102', 0, 1, 0, 0, '1|0', '闪耀的基地涂装', '0', '金属产量+');
-- items and shops: the server-war shop's star fragments (item 60001) and a level-90 commander (the shop opens at 90 in a season)
INSERT INTO cfg_item VALUES (60001, 0, 0, 60001, 0, '', 0, 4, 0, 0, 0, 'item_60001', '', '', '星际碎片', '在星际商店购买道具');
INSERT INTO cfg_lv_role VALUES (90, 9000, 0, 0, '', '', 1, 24);
-- items and shops: the loot shop (the first rebel stage's loot for 10 components, item 34; its sweep's reward)
INSERT INTO cfg_rebel_schedule VALUES (1, '1|500', '');
INSERT INTO cfg_item VALUES (34, 0, 0, 34, 0, '', 0, 3, 0, 0, 0, 'item_34', '', '', '机体组件', '在掠夺商店兑换战利品');
INSERT INTO cfg_func_attr VALUES ('female_captain_charge_gold', '1000');
INSERT INTO cfg_func_attr VALUES ('female_capt_btnlv', '1');
INSERT INTO cfg_captain_sect VALUES (1, 'Sect 1', '1004|1,1003|30', '1,1001,0;2,1002,0', '1,1001,0;2,1002,0', '1,1001,0;2,1002,0', '1,1001,0;2,1002,0', '1,1001,0;2,1002,0', '', 'sect1');
INSERT INTO cfg_commander_equip VALUES (1221, 2, 1, 1, 2, '3|20', '20', '激光伤害', '总督靴', '33001|5', 'cequip_1121', 60, 0);
-- base: the radar shop's goods (antennas for krypton, a radar for 100 of item 50001) and its first two levels
INSERT INTO cfg_radar_shop VALUES (1, 1, '50002|5', 0, '10|50', 1, 10, 1);
INSERT INTO cfg_radar_shop VALUES (2, 1, '300|62001', 0, '50001|100', 2, 10, 1);
INSERT INTO cfg_lv_radar_shop VALUES (1, 100);
INSERT INTO cfg_lv_radar_shop VALUES (2, 300);
-- base: breaking down the blue blueprint in the workshop (3000 crystal each)
INSERT INTO cfg_work_shop_resolve VALUES (2001, 2, '2|3000', '1|1000|1000', '1|1500|1500');
-- research: tactic points from the finished tech (1000 alloy and 100 energy for 10 tactic points)
INSERT INTO cfg_nation_tactical_product VALUES (2, '科技战术', 3600, '1|1000,3|100', '', '64|10', 'tactic_2', 2);
-- base: a timed buff (its card, 13012, gives it; the player holds none)
INSERT INTO cfg_item VALUES (13017, 1, 0, 13017, 0, '', 0, 3, 0, 0, 0, 'item_13017', '', '', '采集加速', '采集速度提升50%');
INSERT INTO cfg_item VALUES (13012, 999, 0, 13012, 1, '', 0, 3, 0, 0, 1, 'item_13012', '', '', '采集加速卡', '使用后采集速度提升50%');
INSERT INTO cfg_item_buff VALUES (13017, 13012, '');
-- base: the entrust's ship (the destroyer) comes with its captain Orion and his skill
INSERT INTO cfg_captain_ship VALUES (10301001, 1003, '', '2001');
-- league: state war join (the join's fleet dialog asks whether the main base's second fleet's tech is done)
INSERT INTO cfg_tech VALUES (9001, 9000, '舰队扩充', '6|10', 0, 1, 3600, '', 1, '', 0, 'tech_9000', 0);
-- league: the officials' rights table (its privilege tab shows rows 1 to 11 with their notes)
INSERT INTO cfg_chief_rights VALUES (1, 0, 1, 1, 0, 0, '修改公告');
INSERT INTO cfg_chief_rights VALUES (2, 0, 1, 1, 1, 0, '上线通知');
INSERT INTO cfg_chief_rights VALUES (3, 0, 20, 10, 5, 5, '行动力减免');
INSERT INTO cfg_chief_rights VALUES (4, 0, 3, 2, 1, 1, '免费迁城次数');
INSERT INTO cfg_chief_rights VALUES (5, 0, 2, 1, 1, 0, '免费重建次数');
INSERT INTO cfg_chief_rights VALUES (6, 0, 2, 1, 0, 0, '免费集结传送次数');
INSERT INTO cfg_chief_rights VALUES (7, 0, 1, 1, 0, 0, '设置审批');
INSERT INTO cfg_chief_rights VALUES (9, 0, 1, 1, 0, 0, '移除成员');
INSERT INTO cfg_chief_rights VALUES (11, 0, 1, 0, 0, 0, '跨区宣战');
-- world map: the player's conquered castle (Vega Fort): its harvest every 2 hours, gilding from map step 50
INSERT INTO cfg_wild VALUES (1001, 1, '', '', 0, '', 7200, 0, '', 0, 0, '', '');
INSERT INTO cfg_icon_open VALUES (49, 0, 0, 0, 50);
-- galaxy and other scenes: the universe map's other areas (each area button shows its name)
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 1, 1, '', 'Area 1', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 2, 1, '', 'Area 2', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 3, 1, '', 'Area 3', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 4, 1, '', 'Area 4', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 5, 1, '', 'Area 5', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 7, 1, '', 'Area 7', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 8, 1, '', 'Area 8', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 9, 1, '', 'Area 9', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 10, 1, '', 'Area 10', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 11, 1, '', 'Area 11', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 12, 1, '', 'Area 12', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 13, 1, '', 'Area 13', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 14, 1, '', 'Area 14', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 15, 1, '', 'Area 15', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 16, 1, '', 'Area 16', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 17, 1, '', 'Area 17', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 18, 1, '', 'Area 18', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 19, 1, '', 'Area 19', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 20, 1, '', 'Area 20', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 21, 1, '', 'Area 21', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 22, 1, '', 'Area 22', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 23, 1, '', 'Area 23', '');
INSERT INTO cfg_npc_castle_name VALUES (0, 0, 24, 1, '', 'Area 24', '');
-- ships: the commander's level 120 (the dock's level exchange opens from 120)
INSERT INTO cfg_lv_role VALUES (120, 12000, 0, 0, '', '', 1, 24);
-- fleets: a box of two chips to choose from (item 72000, usage 5)
INSERT INTO cfg_item VALUES (72000, 999, 1, 0, 5, '', 0, 4, 0, 0, 1, 'item_72000', '', '', 'Chip chest', 'Choose one chip.');
INSERT INTO cfg_item_use VALUES (72000, '310|301,310|302');
-- settings: a gold-quality missile (the save lock asks its password before it is resolved)
INSERT INTO cfg_equip VALUES (204, 2, 'Missile IV', 'A gold missile', 4, 0, 0, 80, 0, 0, 0, 0, 0, '', 'equip_201', 'equip_201_2');
INSERT INTO cfg_manufactory VALUES (204, 4, 2, 1, 1, 240, '17001|8', 800, '17001|4|4', '');
INSERT INTO cfg_lv_role VALUES (60, 6000, 0, 0, '', '', 1, 24);
-- base: the remains draw's pool relic (display 101 lists type 1 = mtid 30001)
INSERT INTO cfg_remain VALUES (1, 3, 50, 1, 1);
INSERT INTO cfg_remain_tactic VALUES (30001, 1, 1, '突击遗迹', '1', '1|0', '攻击提升5%', '', 0, 0, 100, 'remain_1', '', '');
INSERT INTO cfg_func_attr VALUES ('remain_extract_gold', '100');
INSERT INTO cfg_func_attr VALUES ('remain_extract_gold_ten', '900');
INSERT INTO cfg_item VALUES (600, 0, 0, 600, 0, '', 0, 3, 0, 0, 0, 'item_600', '', '', '遗迹', '');
-- fleets: a third combat system (Phantom) that Hornet's Lv.2 opens, unlocked for one time crystal
INSERT INTO cfg_autonomous_fleet_intellect VALUES ('Cloak drones', 'combat3', 3, 'Phantom', 'Mk.I', 1, 1, '1|2', 0);
INSERT INTO cfg_autonomous_fleet_intellect_lv VALUES ('Evasion +5%', 100, 3, 1, 'Evasion +8%', '', '');
-- fleets: Gamma-Core's captain versions (Vega's, Orion's); converting a quality-5 chip's captain costs a reform crystal
INSERT INTO cfg_team_chip VALUES (503, 2, 0, '1', '', '', '', '', '', '', 5, 15, '1002', 0, 0, 3, 0, 'Gamma-Core V', 0);
INSERT INTO cfg_team_chip VALUES (504, 2, 0, '1', '', '', '', '', '', '', 5, 15, '1003', 0, 0, 3, 0, 'Gamma-Core O', 0);
INSERT INTO cfg_team_chip_material_cost VALUES (5, '70074|1');
-- fleets: a box of a Gamma chip or a reform crystal (item 410008, usage 5)
INSERT INTO cfg_item VALUES (410008, 999, 1, 0, 5, '', 0, 5, 0, 0, 1, 'item_410008', '', '', 'Gamma chest', 'Choose a Gamma chip or a reform crystal.');
INSERT INTO cfg_item_use VALUES (410008, '310|501,70074|1');
-- ships: gilding: a quality-5 missile (Missile V), the random gilding's crystal (item 400000, 10 a roll) and two platings of one suit (the first also an item, for the precise gilding)
INSERT INTO cfg_equip VALUES (205, 2, 'Missile V', 'A red missile', 5, 0, 0, 160, 0, 0, 0, 0, 0, '', 'equip_201', 'equip_201_2');
INSERT INTO cfg_manufactory VALUES (205, 5, 2, 1, 1, 300, '17001|16', 1600, '17001|8|8', '');
INSERT INTO cfg_item VALUES (400000, 999, 1, 0, 0, '', 0, 4, 0, 0, 1, 'item_400000', '', '', '镀层水晶', '用于随机镀层');
INSERT INTO cfg_item VALUES (400101, 999, 1, 0, 0, '', 0, 4, 0, 0, 1, 'item_400101', '', '', '烈焰镀层', '镀层材料');
INSERT INTO cfg_item_plating_roll VALUES (1, '400101,400102', '400000|10');
INSERT INTO cfg_item_plating VALUES (400101, '烈焰镀层', 1, '1,2', '1,2,3', '400000|5', '400000|5', 2);
INSERT INTO cfg_item_plating VALUES (400102, '寒冰镀层', 1, '2,3', '1,2,3', '400000|5', '400000|5', 2);
INSERT INTO cfg_item_plating_attr_entry VALUES (1, '激光', '1,2,3', 1, '6|20', '', '');
INSERT INTO cfg_item_plating_attr_entry VALUES (2, '制空', '1,2,3', 1, '7|20', '', '');
INSERT INTO cfg_item_plating_attr_entry VALUES (3, '载量', '1,2,3', 1, '8|30', '', '');
INSERT INTO cfg_item_plating_suit VALUES (1, '星焰', 2, '6|50', '', '激光防御 +50');
INSERT INTO cfg_func_attr VALUES ('female_captain_decode_gold', '100');
-- captains: the female captains' decode ticket
INSERT INTO cfg_item VALUES (60002, 0, 1, 62, 0, '', 0, 4, 0, 0, 0, 'item_60002', '', '', '解码券', '在智脑中心解码女舰长');
INSERT INTO cfg_item VALUES (50011, 999, 1, 1, 0, '', 0, 3, 0, 0, 0, 'item_50011', '', '', 'Reed勋章', '招募或提升舰长Reed');
-- items and shops: the intelligence ship (building 46) and its limited-time shop (task type 4: gold: a 合金箱 at 30% off, a 资源宝箱 for more gold than the player holds)
INSERT INTO cfg_lv_building VALUES (1, 46, 0, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 46, 0, 1000, 1000, 500, 0, 600, 0, '', 1, '');
INSERT INTO cfg_lv_building_desc VALUES (46, 0, '基地情报舰', '基地情报舰', '');
INSERT INTO cfg_emergency VALUES (4001, 1, 1, 4, '星域行商', 3600, 0, '', '', '');
INSERT INTO cfg_emergency_space_time_shop VALUES (1, 1, '20001|1', 1, 0, '10|100', '10|70', 3);
INSERT INTO cfg_emergency_space_time_shop VALUES (2, 1, '70001|1', 1, 0, '10|600', '10|600', 1);
-- items and shops: the world shop's exploration-energy supply (item 13021 gives 10 energy, 100 gold when none is held)
INSERT INTO cfg_item VALUES (13021, 999, 1, 0, 0, '', 10, 2, 0, 0, 1, 'item_13021', '', '', '探索能量补给', '使用后获得10探索能量');
INSERT INTO cfg_item_price VALUES (13021, 100);
INSERT INTO cfg_matrix_plan_prize VALUES (1, 100, '2|500', '2|1000,10|50', 0);
-- base: the remains reform (relic 30001's levels 2-10; a part of the same type counts twice)
INSERT INTO cfg_remain_tactic VALUES (30001, 2, 1, '突击遗迹', '1', '1|0', '攻击提升6%', '', 0, 0, 200, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 3, 1, '突击遗迹', '1', '1|0', '攻击提升7%', '', 0, 0, 300, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 4, 1, '突击遗迹', '1', '1|0', '攻击提升8%', '', 0, 0, 400, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 5, 1, '突击遗迹', '1', '1|0', '攻击提升9%', '', 0, 0, 500, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 6, 1, '突击遗迹', '1', '1|0', '攻击提升10%', '', 0, 0, 600, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 7, 1, '突击遗迹', '1', '1|0', '攻击提升11%', '', 0, 0, 700, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 8, 1, '突击遗迹', '1', '1|0', '攻击提升12%', '', 0, 0, 800, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 9, 1, '突击遗迹', '1', '1|0', '攻击提升13%', '', 0, 0, 900, 'remain_1', '', '');
INSERT INTO cfg_remain_tactic VALUES (30001, 10, 1, '突击遗迹', '1', '1|0', '攻击提升14%', '', 0, 0, 0, 'remain_1', '', '');
INSERT INTO cfg_func_attr VALUES ('same_remain_type_mutiple', '2');
-- base: the matrix plan's second prize level (the first is row 1 above) and its EX reward
INSERT INTO cfg_matrix_plan_prize VALUES (2, 300, '1|500', '1|1000,10|100', 1);
INSERT INTO cfg_matrix_plan_ex VALUES (1, '70001|1', 100);
-- base: particle matrices (a blank attribute 0, a shield one, an attack one that names its matrix) and the matrix item
INSERT INTO cfg_particle_matrix_stat VALUES (0, '', '', '', '', '', 'particle_0', 'particle_0', 'particle_0');
INSERT INTO cfg_particle_matrix_stat VALUES (1, '护盾', '', '1|100', '', '护盾+100', 'particle_1', 'particle_1', 'particle_1');
INSERT INTO cfg_particle_matrix_stat VALUES (2, '攻击', '攻击矩阵', '2|50', '', '攻击+50', 'particle_2', 'particle_2', 'particle_2');
INSERT INTO cfg_item VALUES (70016, 0, 0, 0, 0, '', 0, 3, 0, 0, 0, 'item_70016', '', '', '粒子矩阵', '');
-- research: tactic points by building, the main base all at its limit (2000 alloy and 200 energy for 20 tactic points)
INSERT INTO cfg_nation_tactical_product VALUES (1, '建筑战术', 7200, '1|2000,3|200', '', '64|20', 'tactic_1', 1);
-- items and shops: the intelligence ship's level (rebel dungeon 1 cleared), its attack task (type 1, a rebel raider's planet) and its exploration task (type 3, two hours)
INSERT INTO cfg_emergency_lv VALUES (1, 1, 0, 0);
INSERT INTO cfg_emergency VALUES (1001, 1, 1, 1, '叛军讨伐', 3600, 0, '', '', '');
INSERT INTO cfg_rebel_pursuit_monst VALUES (1, 2, 203, 1, 0, '叛军掠夺者', 0, '');
INSERT INTO cfg_emergency VALUES (3001, 1, 1, 3, '编队探索', 3600, 7200, '', '', '');
-- ships: the repair station (activity 2112) without a repair tower: 2 queues, 100 soldiers a queue
INSERT INTO cfg_act VALUES (2112, 30, '港口维修站', '修复受损的机械士兵', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act_2112_soldier_team VALUES (0, 10000, 3600, 100, 1, 1000, 2, 10);
-- settings: Traditional Chinese texts (Lang: a language's translations of the code's Simplified Chinese texts)
CREATE TABLE cfg_lang_text (lang_code, source, text);
INSERT INTO cfg_lang_text VALUES ('zh-TW', '确定要将语言更改为{0}吗？该功能会重启您的游戏。', '確定要將語言更改為{0}嗎？該功能會重啟您的遊戲。');
INSERT INTO cfg_lang_text VALUES ('zh-TW', '空闲中', '空閒中');
-- settings: a share to chat needs the league chat's level (the fleet's share)
INSERT INTO cfg_talk_limit VALUES (8, 1, 0);
-- activities: 2110's stamina (item 70089: joining a boss room and each attack cost 2)
INSERT INTO cfg_item VALUES (70089, 999, 1, 89, 0, '', 0, 3, 0, 0, 1, 'item_70089', '', '', '活动行动力', '用于挑战棱镜Boss');
-- galaxy and other scenes: star travel's battle stages (the first and the boss, by id)
INSERT INTO cfg_armed_battle VALUES (102, 'Rebel flagship', 1, '', '', '');
-- ships: the soldier item (301), the repair station's speed-up banner icon
INSERT INTO cfg_item VALUES (301, 0, 0, 301, 0, '', 0, 1, 0, 0, 0, 'item_301', '', '', '士兵', '');
-- ships: a level-1 NPC planet's repair (the state planets' repair panel): 5 teams, 4 hours
INSERT INTO cfg_castle_output_crystal VALUES (1, 1000, 10, 0, 0, 0, 5, 0, 0, 20, 0, 0, 14400, 0, '', '');
INSERT INTO cfg_castle_output_exp VALUES (1, 1, 30);
INSERT INTO cfg_armed_battle VALUES (101, 'Rebel vanguard', 1, '9001|1,9002|2', '10|100|10000', '');
-- galaxy and other scenes: star travel's chest stage, and its shop's captain pair (shop 1 sells equip 1, the captain Nova: two skills learned at level 1, as the store shows)
INSERT INTO cfg_armed_random VALUES (201, 1, 0, '10|50', 'Supply cache', 1);
INSERT INTO cfg_armed_equip VALUES (1, 1005, 1, 3, 0, 0);
INSERT INTO cfg_captain VALUES (1005, 1, 'Nova', 'A star travel captain', 10, '10|20', '2001,1|5;2002,1|5', 0, 50051, 'head1', 'head1', 'stand1', 0, '', 0, 0, '', 1);
INSERT INTO cfg_armed_shop VALUES (1, 1, 1, '14110|300');
INSERT INTO cfg_armed_shop VALUES (2, 1, 1, '14110|200');
INSERT INTO cfg_item VALUES (14110, 0, 0, 110, 0, '', 0, 3, 0, 0, 0, 'item_14110', '', '', '星海币', '');
-- galaxy and other scenes: the dead star base (place 3): its research center, shipyard and terrain reformer (levels 1 and 2, the base's build speed); its reform from 20 wreckage pieces; the first mission (1, entering the city: the outline's bases after it)
INSERT INTO cfg_lv_building VALUES (1, 6, 3, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 8, 3, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (1, 40, 3, 0, 0, 0, 0, 0, 0, '', 1, '');
INSERT INTO cfg_lv_building VALUES (2, 40, 3, 2000, 1000, 500, 0, 1200, 0, '', 1, '');
INSERT INTO cfg_lv_building_desc VALUES (40, 3, '地形改造器', '改造本基地的地形，提升本基地的建造速度', '');
INSERT INTO cfg_lv_building_func VALUES (1, 0, 0, 0, 0, 500, 0, 0, 0);
INSERT INTO cfg_lv_building_func VALUES (2, 0, 0, 0, 0, 1000, 0, 0, 0);
INSERT INTO cfg_wreckage_reform VALUES (3, '14016', 1, 1, 20, '将战舰残骸改造为死星基地', '收集20个战舰残骸后可改造为死星基地');
INSERT INTO cfg_mission VALUES (1, 'Enter the city', '', '10|5', 0, '', 0, 0, 0, '', '', 0, 0, 0, 0, 0, 0);
-- base: the radar shop's currency (item 50001, the waveguide the radar offer costs)
INSERT INTO cfg_item VALUES (50001, 0, 0, 50001, 0, '', 0, 3, 0, 0, 0, 'item_50001', '', '', '波导', '购买雷达的货币');
-- base: the odyssey plan's prize levels (0 and 1: a free prize and two pro ones) and its exp item
INSERT INTO cfg_odyssey_plan_prize VALUES (0, 100, '2|500', '10|50,2|1000');
INSERT INTO cfg_odyssey_plan_prize VALUES (1, 300, '1|500', '10|100,1|1000');
INSERT INTO cfg_item VALUES (600101, 0, 0, 101, 0, '', 0, 3, 0, 0, 0, 'item_600101', '', '', '航行经验', '');
-- base facilities: the matrix plan's badge (16401: unlocks the pro pool), its particles (70011) and its two krypton gifts (70022, 70023)
INSERT INTO cfg_item VALUES (16401, 999, 1, 401, 0, '', 0, 4, 0, 0, 1, 'item_16401', '', '', '矩阵徽章', '解锁矩阵计划的高级奖池');
INSERT INTO cfg_item VALUES (70011, 0, 0, 11, 0, '', 0, 4, 0, 0, 0, 'item_70011', '', '', '裂变粒子', '');
INSERT INTO cfg_item VALUES (70022, 0, 0, 22, 0, '', 0, 3, 0, 0, 0, 'item_70022', '', '', '粒子补给', '');
INSERT INTO cfg_item VALUES (70023, 0, 0, 23, 0, '', 0, 4, 0, 0, 0, 'item_70023', '', '', '粒子宝库', '');
INSERT INTO cfg_matrix_plan_gift VALUES (70022, '粒子补给', '立即获得100裂变粒子和1000水晶', '2|1000', 100, 100);
INSERT INTO cfg_matrix_plan_gift VALUES (70023, '粒子宝库', '立即获得500裂变粒子和5000水晶', '2|5000', 500, 450);
INSERT INTO cfg_lv_shop VALUES (5, 5000, 5, 1200, 0, 1, 0, 0, 0, 0, '建造时间减少20分钟', 505);
-- base: the VIP 5 gift (code 505: one-click recruiting and speed-up in the robot factory for its holders)
INSERT INTO cfg_gift_package VALUES (50500001, 'VIP5礼包', '一键征兵', 0, 5, 5, 0, '10|500', 'VIP5礼包', '', 9, 1, '', '', 0, 505, 0, 0, 1, 0, 0);
-- base: the soldiers' one-hour speed-up (type 302), its gold price prices the barracks' speed-up
INSERT INTO cfg_item VALUES (13172, 999, 302, 13172, 1, '', 3600, 3, 0, 0, 1, 'item_13172', '', '', '1小时征兵加速', '减少1小时士兵招募时间');
INSERT INTO cfg_item_price VALUES (13172, 60);
-- base: the remains shop's and the draw's second tier (map step 1): they bring relic 30002 (type 2; in the shop from level 2), and the skill tip its type (action 1) names
INSERT INTO cfg_remain_display VALUES (2, 1, 1, 1, 3, '1|1,2|2', '600|30002', '遗迹商店·二阶');
INSERT INTO cfg_remain_display VALUES (102, 2, 0, 1, 3, '1,2', '600|30002', '定向探索·二阶');
INSERT INTO cfg_remain VALUES (2, 3, 50, 2, 1);
INSERT INTO cfg_remain_tactic VALUES (30002, 1, 2, '护盾遗迹', '1', '1|0', '护盾提升5%', '', 0, 0, 100, 'remain_2', '', '');
INSERT INTO cfg_remain_tactic VALUES (30002, 10, 2, '护盾遗迹', '1', '1|0', '护盾提升14%', '', 0, 0, 0, 'remain_2', '', '');
INSERT INTO cfg_skill_tips VALUES (1, '遗迹技能', '战斗中自动生效');
-- activities: the pages the calendar builds by name: static notices (2040, 2041, 2057, 2053 and the doubles 2010), the second ranking 2050, the black hole battle's banquet (2068), the rebels' shop (2071) and the custom ship (2051)
INSERT INTO cfg_act VALUES (2040, 5, '矿区保护', '活动期间占领的矿区受到保护', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2041, 5, '星域开放', '活动期间新的星域开放', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2057, 5, '科技周', '活动期间科技研究更快', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2053, 5, '版本公告', '新版本已上线，感谢指挥官的支持', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2010, 5, '星球产出翻倍', '活动期间占领的星球产出翻倍', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2050, 9, '积分赛排行', '活动期间积分越多排名越高', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2068, 8, '黑洞争夺战', '争夺黑洞要塞，胜利联盟共享晚宴', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2071, 7, '叛军来袭', '击败叛军获得徽章，在暴动商店兑换奖励', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2051, 6, '时空漩涡', '活动期间定制造舰', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_item VALUES (50019, 0, 0, 50019, 0, '', 0, 3, 0, 0, 0, 'item_50019', '', '', '暴动徽章', '在暴动商店兑换奖励');
INSERT INTO cfg_act_2071_shop VALUES (1, '20001|1', '50019|10', 1);
INSERT INTO cfg_act_2071_shop VALUES (2, '70001|2', '50019|20', 1);
INSERT INTO cfg_act_2071_shop VALUES (3, '17001|1', '50019|50', 2);
-- activities: 2046's missions and treasure box (its experience is item 41), 2047's points shop
INSERT INTO cfg_act VALUES (2046, 4, '新春百宝箱', '完成任务积累宝箱经验，开启百宝箱', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2047, 5, '积分商店', '使用活动积分兑换道具', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_item VALUES (41, 0, 0, 41, 0, '', 0, 3, 0, 0, 0, 'item_41', '', '', '宝箱经验', '开启新春百宝箱所需的经验');
INSERT INTO cfg_act_2046 VALUES (1, '建造任意建筑3次', '20001|1', 60, '');
INSERT INTO cfg_act_2046 VALUES (2, '击败海盗5次', '70001|1', 80, '');
INSERT INTO cfg_act_2046_box VALUES (1, 1, 100, '20001|5', 1, 99);
INSERT INTO cfg_act_2046_box VALUES (2, 2, 200, '70001|3', 1, 99);
INSERT INTO cfg_act VALUES (2007, 60, '双倍招募', '活动期间机器人招募速度翻倍', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2008, 61, '双倍招募(常驻)', '机器人招募速度翻倍', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2009, 62, '工厂加速', '活动期间工厂生产时间减半', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2072, 63, '世界Boss', '完成挑战任务提升挑战进度', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2081, 64, '双星', '消耗行动力讨伐双子Boss', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2085, 65, '星际废墟', '基地战中获取芯片', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2087, 66, '星球争夺', '各国争夺黑洞周边的星球', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2089, 67, '星球阵型', '在星球战中消耗敌方兵力', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2092, 68, '雷达定制', '定制专属雷达', 0, '', 0, '', 0, '', 0);
INSERT INTO cfg_act VALUES (2097, 69, '溢出转换', '将溢出的道具转换为精华', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_act VALUES (2105, 70, '星云争夺', '派遣舰队占领限时开放的星云', 0, '', 0, '', 1, '', 0);
INSERT INTO cfg_world_boss_challenge_mission VALUES (1, 1, '击败海盗{0}次', 1, 10, 5, 1, '', 1, '20001|1', '');
INSERT INTO cfg_world_boss_challenge_mission VALUES (2, 1, '采集资源{0}次', 1, 20, 3, 2, '', 1, '20001|2', '');
INSERT INTO cfg_act_2081_task VALUES (1, '讨伐双子Boss', 1, '', '20001|1', 3);
INSERT INTO cfg_act_2081_task VALUES (2, '消耗行动力', 2, '', '20001|2', 10);
INSERT INTO cfg_act_2081_reward VALUES (1, '20001|1', 1, '70039|20', 2);
INSERT INTO cfg_act_2081_reward VALUES (2, '70001|1', 1, '70039|50', 0);
INSERT INTO cfg_act_2081_support VALUES (1, 1, '护卫舰', '攻击提升{0}', '70040|100', 'item_70040');
INSERT INTO cfg_act_2081_support VALUES (2, 2, '补给舰', '防御提升{0}', '70040|200', 'item_70040');
INSERT INTO cfg_act_2081_support_arms VALUES (1, 1, '', '', '', '', '集火', '0', '70040|50', '10');
INSERT INTO cfg_act_2081_support_arms VALUES (1, 2, '', '', '', '', '集火', '0', '70040|80', '20');
INSERT INTO cfg_act_2081_support_arms VALUES (2, 1, '', '', '', '', '护盾', '0', '70040|50', '10');
INSERT INTO cfg_act_2081_support_arms VALUES (2, 2, '', '', '', '', '护盾', '0', '70040|80', '20');
INSERT INTO cfg_act_2085_shop VALUES (1, '70001|1', 100);
INSERT INTO cfg_act_2085_shop VALUES (2, '70001|5', 900);
INSERT INTO cfg_supremacy_rank_reward VALUES (1, 1, 1, 1, '20001|5');
INSERT INTO cfg_supremacy_rank_reward VALUES (2, 1, 2, 10, '20001|2');
INSERT INTO cfg_supremacy_reward VALUES (101, 1, '20001|1', '', 0, 5000, 2, 1, 0, 0);
INSERT INTO cfg_act_2089 VALUES (1, 2, 1, '星卵', 1, '', 0, '20001|3', '20001|1', '');
INSERT INTO cfg_act_2089 VALUES (2, 12, 1, '巨型星卵', 1, '', 0, '20001|6', '20001|2,70001|1', '');
INSERT INTO cfg_item VALUES (70040, 999, 1, 40, 0, '', 0, 4, 0, 0, 1, 'item_70040', '', '', '战斗晶体', '解锁和升级辅助武装');
INSERT INTO cfg_item VALUES (70061, 999, 1, 61, 0, '', 0, 4, 0, 0, 1, 'item_70061', '', '', '精华', '溢出道具转换获得');
INSERT INTO cfg_world_boss_challenge_mission VALUES (3, 1, '击败世界Boss护卫{0}次', 1, 30, 1, 3, '', 0, '20001|3', '');
INSERT INTO cfg_world_boss_challenge_mission VALUES (4, 1, '夺回被腐蚀的星球{0}次', 1, 40, 2, 4, '', 0, '20001|4', '');
-- world: the dead star's transfer tech (3021001), which a base move reads (not researched: fleets out block the move)
INSERT INTO cfg_tech VALUES (3021001, 3021000, '死星传送', '6|1', 0, 1, 600, '', 1, '死星与主基地之间传送物资', 1, 'tech_3021000', '');
-- world: the base move's items (11000 moves the main base, 11001 and 11002 choose the base) and their krypton prices
INSERT INTO cfg_item VALUES (11000, 999, 1, 11000, 0, '', 1, 2, 0, 0, 1, 'item_11000', '', '', '迁移器', '将基地迁移到指定坐标');
INSERT INTO cfg_item VALUES (11001, 999, 1, 11001, 0, '', 1, 3, 0, 0, 1, 'item_11001', '', '', '高级迁移器', '将任一基地迁移到指定坐标');
INSERT INTO cfg_item VALUES (11002, 999, 1, 11002, 0, '', 1, 4, 0, 0, 1, 'item_11002', '', '', '星区迁移器', '将任一基地迁移到其他星区');
INSERT INTO cfg_item_price VALUES (11000, 100);
INSERT INTO cfg_item_price VALUES (11001, 300);
INSERT INTO cfg_item_price VALUES (11002, 1000);
-- world: the scouting tech (10001; researched in getTechResearchInfo, it shows another base's scout button)
INSERT INTO cfg_tech VALUES (10001, 10000, '侦察', '6|1', 0, 1, 600, '', 1, '可以侦察其他玩家的基地', 1, 'tech_10000', '');
-- world: the throne hall's guards (levels 1 and 2; a guard on the map is named by its level)
INSERT INTO cfg_thronehall VALUES (1, '', '王座大厅', '', '王座守卫', '守护王座的精英舰队', 1, 1, 20201, 5, 1);
INSERT INTO cfg_thronehall VALUES (2, '', '王座大厅', '', '王座近卫', '守护王座的精英舰队', 1, 2, 20202, 5, 2);
-- world: the castle's shop (Vega Fort at 30,40 of its area, level 1): two goods for contribution coins (item 65)
INSERT INTO cfg_castle_output VALUES (30, 40, 1, 1, '', 0, 0, 0, '', '', '', '20001|1|100,30006|5|200', 0, 0);
INSERT INTO cfg_item VALUES (65, 0, 0, 65, 0, '', 0, 3, 0, 0, 0, 'item_65', '', '', '贡献币', '星球商店兑换所用的贡献币');
-- world: 2081's Gemini boss (world monster 601001, two skills) and its action-point shop (the second too dear; the activity's row is above)
INSERT INTO cfg_monst VALUES (601001, 'Gemini Colossus', 1, 'new_boss_012', 5, 10, 0, 0, 0, '', '2001|1;2002|1');
INSERT INTO cfg_item VALUES (70038, 0, 0, 70038, 0, '', 0, 3, 0, 0, 0, 'item_70038', '', '', '双子星行动力', '挑战双子星巨兽所需的行动力');
INSERT INTO cfg_act_2081_shop VALUES (1, '70038|2', 100);
INSERT INTO cfg_act_2081_shop VALUES (2, '70038|12', 5000);
-- world: 2108's gravity sensor, which its boss's challenge costs
INSERT INTO cfg_item VALUES (70086, 0, 0, 70086, 0, '', 0, 3, 0, 0, 0, 'item_70086', '', '', '重力传感器', '挑战暗星泰坦所需的传感器');
-- world: the stellar buildings (the land type is the building), two to put
INSERT INTO cfg_supremacy_building VALUES (2001, '引力炮台', 'stellar_b_1', 1, 3600, 1, '驻守舰队攻击提升一成', 0, 100, '', '', '');
INSERT INTO cfg_supremacy_building VALUES (2002, '护盾发生器', 'stellar_b_2', 2, 3600, 1, '驻守舰队防御提升一成', 0, 200, '', '', '');
-- world: the focus planet of the stellar contest at 112,135 (12,35 of area 6)
INSERT INTO cfg_npc_castle_name VALUES (12, 35, 6, 1, 'Nexus Core', 'Area 6', '');
-- world: a commander at level 30 (the level that opens a base war on another player's base)
INSERT INTO cfg_lv_role VALUES (30, 3000, 0, 0, '', '', 1, 24);
-- world: two relics chosen at a stage's end (action condition 10) that act on another player's base (action's target range 4, 3):
-- the spy relic, for league members only, and the star destroyer
INSERT INTO cfg_remain VALUES (3, 4, 50, 3, 1);
INSERT INTO cfg_remain VALUES (20, 5, 50, 20, 1);
INSERT INTO cfg_remain_tactic VALUES (30003, 1, 3, '间谍遗迹', '10', '19|4', '目标基地的刺探者减少两成', '', 3600, 0, 100, 'remain_3', '', '');
INSERT INTO cfg_remain_tactic VALUES (30020, 1, 20, '歼星遗迹', '10', '20|3', '对目标基地发动一次歼星打击', '', 3600, 0, 100, 'remain_20', '', '');
-- world: the stellar contest's soldier donation (soldiers a donation costs; the personal score it gives, in ten-thousandths of that)
INSERT INTO cfg_func_attr VALUES ('2087_supremacy_add_solider_num', '1000');
INSERT INTO cfg_func_attr VALUES ('2087_supremacy_add_solider_factor', '5000');
-- world: a stellar building placed only where the league's point already holds a gravity cannon (2001)
INSERT INTO cfg_supremacy_building VALUES (2003, '跃迁信标', 'stellar_b_3', 3, 3600, 1, '驻守舰队航速提升一成', 0, 300, '1|1|2001', '据点已放置引力炮台', '己方据点旁');
