using System.Collections.Generic;
using System.Linq;
using KeywordID = CardStuff.Card.KeywordID;

namespace CardStuff.Card {
	/// <summary>
	/// Static, so the field initializer runs once, when the type is first touched, which happens on
	/// the first "pt_BR" lookup through KeywordUtils. Being internal keeps it out of reach of other
	/// assemblies.
	/// </summary>
	internal static class KeywordsPTBR {
		/// <summary>
		/// ToDictionary keys on ID, so each KeywordID may appear at most once in the list. A
		/// repeated ID makes ToDictionary throw ArgumentException during type initialization, which
		/// reaches callers as a TypeInitializationException on any access. Display names, by
		/// contrast, may repeat: the three MultipleWeaponUses, MultipleSpellUses and
		/// MultipleScrollUses entries all show "Usos Múltiplos", the five ValidSpellTarget entries
		/// share one name, and the three MovementType entries share "Movimento", each with its own
		/// description. Sin and Sins are distinct IDs with distinct text. List order has no effect
		/// on lookup.
		/// </summary>
		public static readonly Dictionary<KeywordID, KeywordData> Keywords = new List<KeywordData> {
			new(KeywordID.Ethereal, "Etereo", "A carta é destruída em vez de voltar para o baralho do Herói."),
			new(KeywordID.QuickEquip, "Equipamento Rápido", "Os monstros não agem quando esta carta está equipada. Efeitos de Fim de Turno também não são ativados."),
			new(KeywordID.SlowEquip, "Equipamento Lento", "Os monstros agem primeiro, depois as cartas serão viradas antes de ser equipada."),
			new(KeywordID.Sturdy, "Robusto", "A armadura não perde defesa quando atingida."),
			new(KeywordID.Linked, "Vinculado", "A carta faz parte da cadeia de relâmpagos."),
			new(KeywordID.LightningX, "Relâmpago X", "Causa X de dano de relâmpago a 4 cartas adjacentes conduzindo relâmpagos, aplicando repetidamente. Todos os cards com HP conduzirão relâmpagos."),
			new(KeywordID.Poison, "Veneno", "O veneno é ativado no final de cada turno, assim como por cartas e efeitos."),
			new(KeywordID.Ranged, "À Distância", "Pode atacar a distância, desde que haja linha de visão direta para o alvo."),
			new(KeywordID.DiagonalAttack, "Ataque Diagonal", "Pode atacar de qualquer um dos 8 locais se disponíveis."),
			new(KeywordID.QuickAttack, "Ataque Rápido", "Os monstros não agem quando você ataca com esta arma. Efeitos de Fim de Turno também não são acionados."),
			new(KeywordID.SlowAttack, "Ataque Lento", "Os monstros agem antes que você consiga atacar com esta arma. Se o alvo deixar a sala ou se mover, seu ataque será cancelado."),
			new(KeywordID.AutoEquip, "Auto-Equipar", "A carta é automaticamente equipada ao entrar em uma sala."),
			new(KeywordID.Push, "Empurrar por X", "Vire, então mova a carta para longe até que ela atinja outra carta ou a borda da sala. Se ela atingir uma carta, que esteja virada, ambas recebem X dano e é empurrada. Se ela atingir a borda, receberá dano igual ao número de vezes de andar e recua."),
			new(KeywordID.Sleep, "Dormir", "A carta não aciona enquanto estiver dormindo. O sono é reduzido em 1 a cada turno."),
			new(KeywordID.Eager, "Ancioso", "As cartas são viradas imediatamente quando você entra na sala."),
			new(KeywordID.Rigged, "Topo de Baralho", "As cartas do Topo do Baralho são colocadas no topo depois de serem embaralhadas, garantindo que sejam compradas por primeiro."),
			new(KeywordID.Cowardly, "Covarde", "O monstro recua após ser atacado diretamente (usando arma, desarmado ou alvejado com magia), exceto na última sala dos andares regulares."),
			new(KeywordID.Retreat, "Retirada", "A carta sai da sala, volta para seu deck ou é destruída."),
			new(KeywordID.Timer, "Temporizador", "Um efeito é ativado após o número de turnos finalizar."),
			new(KeywordID.SlowCast, "Conjuração Lenta", "Os monstros agem e as cartas são viradas antes que esta magia seja conjurada."),
			new(KeywordID.QuickCast, "Conjuração Rápida", "Os monstros não agem quando esta magia é conjurada. Os efeitos de fim de turno também não são acionados."),
			new(KeywordID.ExitRoom, "Sair da Sala", "O efeito é acionado quando o Herói alcança a porta e sai da sala."),
			new(KeywordID.PiercingProjectiles, "Projéteis Perfurantes", "Os projéteis de armas de longo alcance continuam após atingirem seu primeiro alvo."),
			new(KeywordID.Drop, "Descarte", "A carta é removida da pilha e devolvida ao Baralho do Herói."),
			new(KeywordID.Immune, "Imune", "Ser imune a algo previne qualquer dano recebido de qualquer fonte."),
			new(KeywordID.Heal, "Cura", "A cura restaura HP até o HP máximo da carta."),
			new(KeywordID.Origin, "Origem", "O ponto na sala onde seu Herói começou seu turno atual."),
			new(KeywordID.EightNeighbor, "8-Direções", "Uma carta com 8-direções adjacentes é quando está posicionada no meio de 8 espaços ao redor dela."),
			new(KeywordID.FourNeighbor, "4-Direções", "Uma carta com 4-direções adjacentes é quando estiver posicionada no meio de 4 espaços laterais ao redor dela."),
			new(KeywordID.ExertX, "Exaurir X", "Perca o Foco X se possível, habilitando efeitos adicionais."),
			new(KeywordID.FocusX, "Foco X", "Habilite efeitos adicionais se seu Foco for X ou mais."),
			new(KeywordID.DeactivateAura, "Desativar Aura", "Quando você pega uma Aura na sala, ela é desativada e retorna ao baralho."),
			new(KeywordID.MultipleWeaponUses, "Usos Múltiplos", "Uma arma com um marcador de uso maior que 1 pode atacar várias vezes antes de ser descartada. Após cada ataque, o marcador de uso é reduzido em 1 em vez de descartar a arma."),
			new(KeywordID.MultipleSpellUses, "Usos Múltiplos", "Uma magia com um marcador de uso maior que 1 pode ser conjurada várias vezes antes de ser descartada. Após cada conjuração, o marcador de uso é reduzido em 1 em vez de descartar a magia."),
			new(KeywordID.MultipleScrollUses, "Usos Múltiplos", "Um pergaminho com um marcador de uso maior que 1 pode ser conjurado várias vezes antes de ser devolvido ao baralho. Após cada conjuração, o marcador de uso é reduzido em 1."),
			new(KeywordID.Sin, "Pecados", "Pecados são cartas especiais com efeitos negativos: Vaidade, Ira, Desejo, Ganância, Preguiça e Precipitação"),
			new(KeywordID.Equip, "Equipar", "A carta é colocada no topo da pilha e está pronta para ser usada depois."),
			new(KeywordID.Prepare, "Preparar", "A magia é colocada na pilha e está pronta para ser conjurada depois."),
			new(KeywordID.Rounding, "Arredondamento", "Todas as divisões são arredondadas para baixo."),
			new(KeywordID.Final, "Final", "Esta ação não pode ser desfeita."),
			new(KeywordID.QuestItem, "Item de Missão", "Esta carta faz parte de uma missão."),
			new(KeywordID.OverkillX, "Excesso X", "Habilite efeitos adicionais quando o excesso de dano causado a um Monstro atingir ou ultrapassar X."),
			new(KeywordID.BossImmunity, "Imunidade ao Boss", "O chefe fica imune a todos os danos enquanto houver outros monstros na sala (não importa se virado ou não)."),
			new(KeywordID.Replaceable, "Substituível", "Após interagir com esta carta, ela é substituída por outra carta comprada do Deck do Herói."),
			new(KeywordID.Stealth, "Furtividade", "Enquanto seu Herói tiver furtivo, Monstros não atacarão ou perseguirão. a Furtividade é reduzida em 1 no final de cada turno e ao atacar um Monstro."),
			new(KeywordID.ActiveEffect, "Efeito ativo", "Esta carta tem um efeito ativo que é acionado sempre que as condições descritas forem atendidas."),
			new(KeywordID.Temporary, "Temporário", "A carta será removida do seu baralho no final do andar."),
			new(KeywordID.QuickInteract, "Interação rápida", "Monstros não podem agir quando esta carta interage. Efeitos de Fim de Turno também não são ativados."),
			new(KeywordID.Armor, "Armadura", "Equipar cartas de Armadura dá defesa ao seu Herói, o que reduz o dano de ataques recebidos. Quando a Armadura equipada chega 0 pontos de defesa, é devolvida ao baralho."),
			new(KeywordID.Arcana, "Arcano", "Equipar cartas de Arcana lhe dá foco, que reduz o dano de ataques recebidos. Quando a Arcana equipada atinge 0 de foco, é devolvido ao baralho."),
			new(KeywordID.Weapon, "Arma", "Equipar cartas de Armas dá poder de ataque ao seu Herói."),
			new(KeywordID.Scroll, "Pergaminho", "Pergaminhos são cartas com efeitos poderosos que são lançados imediatamente ao interagir com eles."),
			new(KeywordID.Spell, "Feitiço", "Magias são cartas com efeitos poderosos que são primeiramente preparadas ao serem coletadas e depois conjuradas em um alvo."),
			new(KeywordID.Contraption, "Engenhoca", "Engenhocas são cartas neutras com as quais é possível interagir e que depois serão removidas."),
			new(KeywordID.Affliction, "Aflição", "Aflições são cartas com efeitos negativos que permanecem no seu deck e devem ser removidas manualmente."),
			new(KeywordID.Trinket, "Joias", "As Joias mudam o jogo de várias formas. Diferentemente das Auras, elas são equipadas automaticamente no início do andar."),
			new(KeywordID.Monster, "Monstro", "Monstros ficam no caminho entre você e o próximo andar. Derrote todos eles para ganhar acesso à saída."),
			new(KeywordID.Boss, "Chefe", "Chefes são monstros poderosos e altamente perigosos."),
			new(KeywordID.Prop, "Objeto", "Os Objetos são cartas neutras que são colocadas na sala."),
			new(KeywordID.Aura, "Aura", "Auras são cartas que fornecem efeitos passivos benéficos enquanto estão na sala e viradas para cima. Pegar uma Aura a desativa e a retorna ao baralho."),
			new(KeywordID.Hero, "Herói", "Este é o seu herói!"),
			new(KeywordID.LockedDoor, "Porta trancada", "Obtenha a chave para desbloquear!"),
			new(KeywordID.Door, "Porta", "As portas levam para a próxima sala."),
			new(KeywordID.Hallway, "Corredor", "Corredores levam à próxima sala. Entrar em um corredor permite que você encontre itens, reabastecendo com cartas."),
			new(KeywordID.Exit, "Saída", "Saia deste andar..."),
			new(KeywordID.Backtrack, "Retroceder", "Retroceder recarrega a sala com cartas, mas tem um custo. Evite derrotando todos os monstros na sala. Salas com opção de retrocesso não contêm nenhum loot."),
			new(KeywordID.Punishment, "Punição", "Punições são o resultados de retrocesso. Evite ser punido derrotando todos os monstros da sala."),
			new(KeywordID.Loot, "Saque", "O Saque são as cartas que você pode coletar. Colecione o máximo de saque possível, use-o para melhorar seu deck entre os andares."),
			new(KeywordID.Quest, "Missão", "Cartas de missão representam uma missão ou desafio atual. Cumpra a missão para obter uma recompensa."),
			new(KeywordID.Potion, "Poção", "Cartas de poção são consumíveis que geralmente têm um efeito positivo. Cartas de poções permanecem no seu deck, mas são removidas permanentemente após um único uso."),
			new(KeywordID.Sins, "Pecado", "Pecados são cartas com efeitos negativos que podem ser embaralhadas no seu baralho."),
			new(KeywordID.Hidden, "Oculto", "É quando a carta ainda não foi virada para cima e não é possível interagir com ela. Mova seu Herói para mais perto para virá-la."),
			new(KeywordID.ValidSpellTargetHealth, "Alvo de Magia Válido", "Qualquer carta na sala que esteja virada para cima e tenha HP, exceto o Herói."),
			new(KeywordID.ValidSpellTargetEmpty, "Alvo de Magia Válido", "Qualquer lugar vazio na sala."),
			new(KeywordID.ValidSpellTargetScroll, "Alvo de Magia Válido", "Qualquer carta de Pergaminho virada para cima na sala."),
			new(KeywordID.ValidSpellTargetHero, "Alvo de Magia Válido", "Apenas Herói. A magia não pode ser descartada."),
			new(KeywordID.ValidSpellTargetTeleport, "Alvo de Magia Válido", "Nenhum alvo direto. A magia é ativada após teletransporte."),
			new(KeywordID.FireDamage, "Dano de Fogo", "Esta carta causa dano de fogo."),
			new(KeywordID.HolyDamage, "Dano Sagrado", "Esta carta causa dano sagrado."),
			new(KeywordID.TeleportCharge, "Carga de Teletransporte", "Cargas de Teletransporte permitem que seu Herói se teletransporte para lugares vazios na sala que de outra forma seriam inacessíveis. Após um teletransporte, o número de cargas disponíveis é reduzido em 1."),
			new(KeywordID.RangedDiagonalAttack, "Ataque de Alcance Diagonal", "Pode atacar de qualquer lugar que esteja na mesma linha, coluna ou diagonal do alvo."),
			new(KeywordID.OmniEquip, "Omni-Equipar", "A carta pode ser equipada de qualquer lugar na sala. O Herói não se move para pegá-la."),
			new(KeywordID.OmniCast, "Omni-Conjurar", "A carta pode ser conjurada de qualquer lugar na sala. O Herói não se move para conjurá-la."),
			new(KeywordID.Shifty, "Inconstante", "O monstro recua após atacar, exceto na última sala de andares regulares."),
			new(KeywordID.OneShot, "Tiro Único", "A carta só pode ser usada uma vez por andar."),
			new(KeywordID.DeckDamage, "X Dano no Baralho", "Causa [b]X de dano[/b] aos 3 primeiros monstros no baralho de monstros"),
			new(KeywordID.ImmunityToWeaponAttacks, "Imunidade a Armas", "A carta é imune a danos de ataques de armas."),
			new(KeywordID.ImmunityToTrinkets, "Imunidade a alismãs", "A carta é imune a danos de joias."),
			new(KeywordID.ImmunityToAuras, "Imunidade a Auras", "A carta é imune a danos de auras."),
			new(KeywordID.ImmunityToFire, "Imunidade a Fogo", "A carta é imune a danos de fogo."),
			new(KeywordID.ImmunityToScrolls, "Imunidade a Pergaminhos", "A carta é imune a danos de pergaminhos."),
			new(KeywordID.ImmunityToSleep, "Imunidade a Sono", "A carta é imune a sono."),
			new(KeywordID.ImmunityToPoison, "Imunidade a Veneno", "A carta é imune a danos de veneno."),
			new(KeywordID.ImmunityToPush, "Imunidade a Empurrão", "A carta é imune a ser empurrada."),
			new(KeywordID.ImmunityToSpells, "Imunidade a Magia", "A carta é imune a danos de magias."),
			new(KeywordID.ImmunityToLightning, "Imunidade a Relâmpago", "A carta é imune a danos de raios."),
			new(KeywordID.ImmunityToHoly, "Imunidade Sagrada", "A carta é imune a danos sagrados."),
			new(KeywordID.ImmunityToFalling, "Imunidade de Queda", "A carta não pode ser empurrada para fora da sala."),
			new(KeywordID.MovementTypeWalkOnlyStraightTowardsHero4Neighbor, "Movimento", "O monstro pode se mover em direção ao seu Herói, um espaço por vez. Prefere se mover para cima/baixo em vez de esquerda/direita."),
			new(KeywordID.MovementTypeWalkOnlyDiagonalTowardsHero8Neighbor, "Movimento", "O monstro pode se mover diagonalmente em direção ao seu Herói, um espaço por vez. Prefere se mover para cima/baixo em vez de esquerda/direita."),
			new(KeywordID.MovementTypeWalkStraightAndDiagonalTowardsHero4Neighbor, "Movimento", "O monstro pode se mover tanto diagonalmente quanto em linha reta em direção ao seu Herói, um espaço por vez. Prefere se mover para cima/baixo em vez de esquerda/direita."),
		}.ToDictionary(e => e.ID);
	}
}
