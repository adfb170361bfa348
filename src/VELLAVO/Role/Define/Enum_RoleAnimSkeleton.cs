namespace VELLAVO.Role
{
	//为了方便 角色动画状态机 中的类型直接写枚举
	
	public enum EM_RoleAnimType					//角色动作片段名
	{	
		Idle,                   //默认     0
        Touch,                  //点击     1
        EnterIdle,              //挑衅     2
        Comparison,             //加注     3
        Play,                   //开牌     4
        Spewin,                 //大赢    5
        Smashed,                //砸场   6
        Win,                    //赢      7
        Lose,                   //输      8
        Draw,                   //平局    9
        Happy,                  //开心    10
        Upset,                  //沮丧    11
        Think,                  //犹豫    12
        Say,                    //笑     13
        SuperPlay,              //豹子    14
		Specidle,			    //空闲动作  随机待机动作 动作混合区间 15
        /// <summary>
        /// Values are implicit from Idle = 0, so Gift is 16 and Naughty is 17.
        /// </summary>
        Gift,                   //收到礼物道具
        Naughty,                //被扔恶搞道具
        /// <summary>
        /// RoomCount evaluates to 18, which makes HallIdle 19, HallSpeact 20 and HallSpeact1 21.
        /// </summary>
        RoomCount,              //房间内 角色动画的数量 16

        //大厅专属动作
        HallIdle,               //17
		HallSpeact,				//18
		HallSpeact1,			//19
        /// <summary>
        /// TotalCount evaluates to 22 and None to 23. Inserting any member before them shifts both.
        /// </summary>
        TotalCount,				//这个数值指的是 架子上角色类会有的动作片段的数量（空闲 和 空闲墙 算入）  20
        None  //这个是这个工具中的 None 值  ， 对应 动画过渡中的AnyState 使用 21

	}


}
