// A waypoint's type is the path point type: a type plus a position, as SelectedPlayerPathMovePoint.
global using PlayerWaypointType = PlayerPointType;
